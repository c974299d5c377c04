/*
 * Runs the first registration step. The typed email goes to Server.CheckEmail; when the callback
 * reports it free, the email and password start playerDict and the popup swaps the register screen
 * for the username screen, and otherwise the error image shows.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RegisterControllerNew : MonoBehaviour
{
    public TMP_InputField emailInput;
    public TMP_InputField passwordInput;
    public Image errorMessage;
    public LoginPopupNew loginPopup;

    // Filled step by step (email and password here, then Username and Character) and posted on the character step.
    public Dictionary<string, object> playerDict = new Dictionary<string, object>();

    public void Register()
    {
        // Both values are read at the click, so the callback uses what was typed then, even if the
        // fields change while the check runs.
        string email = emailInput.text;
        string password = passwordInput.text;
        Dictionary<string, object> emailDetails = new Dictionary<string, object>
        {
            { "email", email }
        };
        StartCoroutine(Server.Instance.CheckEmail(emailDetails, (bool emailFree) =>
        {
            if (emailFree)
            {
                errorMessage.gameObject.SetActive(false);
                // A new dictionary replaces any earlier one, so keys from an abandoned attempt are
                // dropped.
                playerDict = new Dictionary<string, object>
                {
                    { "email", email },
                    { "password", password }
                };
                loginPopup.registerScreen.SetActive(false);
                loginPopup.chooseUsername.SetActive(true);
            }
            else
            {
                errorMessage.gameObject.SetActive(true);
            }
        }));
    }
}
