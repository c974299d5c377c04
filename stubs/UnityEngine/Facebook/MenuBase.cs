// Stand-in for the Facebook SDK example's MenuBase (Facebook.Unity.Example): a menu of labelled buttons whose GUI pass runs when
// the host clicks a label, with a status line, the last response and a log.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public static class LogView
    {
        public static readonly List<string> lines = new List<string>();

        public static void AddLog(string log) => lines.Add(log);
    }

    public abstract class MenuBase : MonoBehaviour
    {
        string clickedLabel;

        public string Status { get; protected set; } = "Ready";
        public string LastResponse { get; protected set; } = "";

        protected abstract void GetGui();

        // Host hook: one GUI pass in which the button with this label is pressed.
        public void Click(string label)
        {
            clickedLabel = label;
            GetGui();
            clickedLabel = null;
        }

        protected bool Button(string label) => label == clickedLabel;

        protected void HandleResult(IResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Status = "Error - Check log for details";
                LastResponse = "Error Response:\n" + result.Error;
            }
            else if (result.Cancelled)
            {
                Status = "Cancelled - Check log for details";
                LastResponse = "Cancelled Response:\n" + result.RawResult;
            }
            else
            {
                Status = "Success - Check log for details";
                LastResponse = "Success Response:\n" + result.RawResult;
            }
            LogView.AddLog(result.ToString());
        }
    }
}
