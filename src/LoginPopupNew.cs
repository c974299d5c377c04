/*
 * Resets the login popup on every enable, hiding the register, username, character-select and
 * login panels and showing only the selection buttons.
 */
using UnityEngine;
 
public class LoginPopupNew : MonoBehaviour {

    public GameObject selectButtons;
    public GameObject registerScreen;
    public GameObject chooseUsername;
    public GameObject characterSelect;
    public GameObject loginMenu;
	public void OnEnable () {
        registerScreen.SetActive(false);
        chooseUsername.SetActive(false);
        characterSelect.SetActive(false);
        loginMenu.SetActive(false);
        selectButtons.SetActive(true);

    }
 

}
