/*
 * Opens the settings menu in place of the player UI and disables map dragging, ignoring clicks
 * during a drag. Exiting restores both and, when settings have been loaded, calls
 * PlayerInformation.UpdateSettings.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

public class SettingsClickController : MonoBehaviour
{
    public GameObject settingsMenu;
    public GameObject playerUI;

    public void SettingsClick()
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            settingsMenu.SetActive(true);
            playerUI.SetActive(false);
            MapClickAndDrag.Instance.isDragAvail = false;
        }
    }

    public void SettingsExit()
    {
        settingsMenu.SetActive(false);
        playerUI.SetActive(true);
        MapClickAndDrag.Instance.isDragAvail = true;

        if (PlayerInformation.Instance.settings != null)
        {
            PlayerInformation.Instance.UpdateSettings();
        }
    }
}
