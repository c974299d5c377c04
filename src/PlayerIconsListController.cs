/*
 * Builds the player's icon picker as child buttons and records the chosen icon both locally and on
 * the server. Each time the object is enabled, the old buttons are removed and the list is
 * rebuilt: the current icon first, then every owned icon other than it. After that, the current
 * icon's border is set to the selected sprite. Selecting a button updates the profile image, the
 * local current ID and the borders at once, and a server callback later overwrites the local ID
 * with the value the server returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class PlayerIconsListController : MonoBehaviour
{
    public GameObject playerIconPrefab;

    public PlayerProfileController profileController;

    public Sprite notSelectedBorder;
    public Sprite selectedBorder;

    PlayerUIController playerUIController;

    public void OnEnable()
    {
        DeleteIcons();
        PopulateIcons();
    }

    public void DeleteIcons()
    {
        foreach (Transform child in transform)
        {
            // Hidden at once, so the buttons made next in this frame are the only ones found.
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
    }
        

    //MAKE SURE CURRENT ICON ALWAYS COMES FIRST!
    public void PopulateIcons()
    {
        // Working copy of all known icons; entries are removed from it as buttons are made for
        // them.
        var pIcons = new List<PlayerIconObject>(PlayerIconsController.Instance.playerIcons);

        var currIcon = Instantiate(playerIconPrefab);

        var currIconObject = PlayerIconsController.Instance.GetIconObjectByID(PlayerInformation.Instance.icons.CurrentIconID);
        currIcon.GetComponent<PlayerIconButtonController>().SetupIconButton(currIconObject);
        currIcon.GetComponent<PlayerIconButtonController>().borderImage.sprite = notSelectedBorder;

        currIcon.transform.parent = transform;
        currIcon.transform.localScale = playerIconPrefab.transform.localScale;
        currIcon.transform.localRotation = playerIconPrefab.transform.localRotation;

        pIcons.Remove(currIconObject);

        // Only icons in the player's owned list get buttons. The current icon is skipped here
        // because it was already added first.
        foreach (PlayersIcon icon in PlayerInformation.Instance.icons.PIcons)
        {
            if (icon.Icon.PlayerIconID != currIconObject.icon.PlayerIconID)
            {
                var pIcon = Instantiate(playerIconPrefab);
                var pIconObject = PlayerIconsController.Instance.GetIconObjectByID(icon.Icon.PlayerIconID);

                pIcon.GetComponent<PlayerIconButtonController>().SetupIconButton(pIconObject);

                pIcon.transform.parent = transform;
                pIcon.transform.localScale = playerIconPrefab.transform.localScale;
                pIcon.transform.localRotation = playerIconPrefab.transform.localRotation;

                pIcons.Remove(pIconObject);
            }
        }

        SetSelectedIcon(PlayerInformation.Instance.icons.CurrentIconID);
    }

    public void SelectNewIcon(GameObject selectedIcon)
    {
        var pIcon = selectedIcon.GetComponent<PlayerIconButtonController>().icon;

        profileController.iconImage.sprite = selectedIcon.GetComponent<PlayerIconButtonController>().iconImage.sprite;

        // Set before the server replies so the choice shows immediately; the callback then
        // replaces it with the server's ID.
        PlayerInformation.Instance.icons.CurrentIconID = pIcon.PlayerIconID;

        var dict = new Dictionary<string, object>();
        dict["player"] = PlayerInformation.Instance.player;
        dict["id"] = pIcon.PlayerIconID;

        StartCoroutine(Server.Instance.UpdatePlayerIcon(dict, (returnIcon) =>
        {
            PlayerInformation.Instance.icons.CurrentIconID = returnIcon;
        }));

        SetSelectedIcon(pIcon.PlayerIconID);
    }

    public void SetSelectedIcon(int iconID)
    {
        var iconButtons = GetComponentsInChildren<PlayerIconButtonController>().ToList();

        // Every border is reset first, so only the first button whose ID matches iconID keeps the
        // selected border.
        iconButtons.ForEach(a => a.borderImage.sprite = notSelectedBorder);

        iconButtons.FirstOrDefault(a => a.icon.PlayerIconID == iconID).borderImage.sprite = selectedBorder;
    }
}
