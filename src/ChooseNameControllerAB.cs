/*
 * Runs the same name-checking screen as a standalone panel that finds a LoginABController in the
 * scene instead of holding references to the next screens. OnEnable clears the tick and error
 * image each time the panel appears. CheckDisplayInput enables OK only for non-empty text.
 * RegisterDisplayName asks Server.CheckUsername; if the name is free, it passes the name to
 * SpawnCharacterSelect and destroys this panel. GoToLogin spawns the login screen and destroys the
 * panel as well.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MoreMountains.Tools;

public class ChooseNameControllerAB : MonoBehaviour
{
    bool displayValid = false;
    public Image displayTick;
    public Button OkButton;
    public TMP_InputField displayNameInput;
    public Sprite tickValid;
    public Sprite tickInvalid;
    public Image errorMessage;

    void OnEnable()
    {
        // Hiding both on enable means a reopened panel does not show a tick or error left from its
        // last use.
        displayTick.gameObject.SetActive(false);
        errorMessage.gameObject.SetActive(false);
    }

    public void CheckDisplayInput(string inputString)
    {
        displayValid = !string.IsNullOrEmpty(inputString);
        if (displayValid)
        {
            errorMessage.gameObject.SetActive(false);
            displayTick.sprite = tickValid;
            displayTick.gameObject.SetActive(true);
            OkButton.interactable = true;
        }
        else
        {
            // Empty text leaves the error image as it was and only disables OK.
            displayTick.sprite = tickInvalid;
            displayTick.gameObject.SetActive(true);
            OkButton.interactable = false;
        }
    }

    public void GoToLogin()
    {
        FindObjectOfType<LoginABController>().SpawnLoginScreen();
        Destroy(gameObject);
    }

    public void RegisterDisplayName()
    {
        string userName = displayNameInput.text;
        Dictionary<string, object> userDetails = new Dictionary<string, object>
        {
            { "emailusername", userName }
        };
        StartCoroutine(Server.Instance.CheckUsername(userDetails, (bool usernameFree) =>
        {
            if (usernameFree)
            {// no username taken
                gameObject.SetActive(false);
                // The name goes across as an argument because this object, and anything it holds,
                // is destroyed on the next line.
                FindObjectOfType<LoginABController>().SpawnCharacterSelect(userName);
                Destroy(gameObject);
            }
            else // username is taken, go back and select one that is not taken
            {
                displayTick.sprite = tickInvalid;
                displayTick.gameObject.SetActive(true);
                errorMessage.gameObject.SetActive(true);
            }
        }));
    }
}
