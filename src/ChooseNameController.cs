/*
 * Checks a typed display name and asks the server whether it is free, then moves registration on
 * to character selection. CheckDisplayInput, called with the input text, only tests for non-empty
 * text and sets the tick sprite and the OK button. RegisterDisplayName sends the name to
 * Server.CheckUsername. If the name is free, it stores the name in the shared
 * registerController.playerDict and swaps this panel for characterSelect. If it is taken, it shows
 * the invalid tick and the error image.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MoreMountains.Tools;

public class ChooseNameController : MonoBehaviour
{
    bool displayValid = false;
    public Image displayTick;
    public Button OkButton;
    public TMP_InputField displayNameInput;
    public GameObject loadingObj;
    public Sprite tickValid;
    public Sprite tickInvalid;
    public Image errorMessage;
    public GameObject characterSelect;
    public RegisterControllerNew registerController;

    public void CheckDisplayInput(string inputString)
    {
        // Only emptiness is tested here; whether the name is already taken is decided later by the
        // server.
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
            // An empty name changes only the tick and the button, so an error image shown by a
            // failed server check stays visible.
            displayTick.sprite = tickInvalid;
            displayTick.gameObject.SetActive(true);
            OkButton.interactable = false;
        }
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
                // The chosen name is kept as the "Username" entry in the dictionary the
                // registration controller collects.
                registerController.playerDict.Add("Username", userName);
                gameObject.SetActive(false);
                characterSelect.SetActive(true);
            }else // username is taken, go back and select one that is not taken
            {
                displayTick.sprite = tickInvalid;
                displayTick.gameObject.SetActive(true);
                errorMessage.gameObject.SetActive(true);
            }
        }));
    }
}
