/*
 * Drives the email login form: the login button can be clicked only while the email text is
 * non-empty, and Login spawns a loading screen and starts an email login.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoginMenuControllerAB : MonoBehaviour
{
    public TMP_InputField emailInput;
    public TMP_InputField passwordInput;
    public Button loginButton;

    public void CheckEmailInput(string inputString)
    {
        loginButton.interactable = !string.IsNullOrEmpty(inputString);
    }

    public void Login()
    {
        GameObject loadingObj = FindObjectOfType<LoginABController>().SpawnLoadingScreen();
        // A null Facebook ID leaves email and password as the only credentials.
        Singleton<LoginController>.Instance.LoginFromStart(emailInput.text, passwordInput.text, null, loadingObj);
    }
}
