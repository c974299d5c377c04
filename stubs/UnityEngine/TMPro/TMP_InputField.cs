// Stand-in for TextMesh Pro's TMPro.TMP_InputField: typed text whose change raises onValueChanged.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_InputField : Behaviour
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string textField = "";

        public string text
        {
            get => textField;
            set
            {
                string newText = value ?? "";
                if (newText == textField) return;
                textField = newText;
                onValueChanged.Invoke(newText);
            }
        }
    }
}
