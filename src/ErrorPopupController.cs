/*
 * Each call creates a new error popup from the prefab at the world origin and sets its message.
 */
using MoreMountains.Tools;
using UnityEngine;

public class ErrorPopupController : Singleton<ErrorPopupController>
{
    public GameObject errorPopup;

    public void SpawnErrorPopup(string error)
    {
        GameObject popup = GameObject.Instantiate(errorPopup);
        popup.transform.position = new Vector3(0, 0, 0);
        ErrorPopup popupScript = popup.GetComponent<ErrorPopup>();
        popupScript.SetErrorText(error);
    }
}
