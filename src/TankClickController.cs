/*
 * Opens and closes the achievements menu from a map object, swapping it with the player UI.
 */
using UnityEngine;
using MoreMountains.Tools;

public class TankClickController : MonoBehaviour {

    public GameObject achievementsMenu;
    public GameObject playerUI;

    public void TankClick() {
        // A click that ends a map drag is ignored, and dragging stays disabled while the menu is
        // open.
        if (!Singleton<MapClickAndDrag>.Instance.isDragging)
        {
            achievementsMenu.SetActive(true);
            playerUI.SetActive(false);
            Singleton<MapClickAndDrag>.Instance.isDragAvail = false;
        }
	}

    public void TankExit() {

        achievementsMenu.SetActive(false);
        playerUI.SetActive(true);
        Singleton<MapClickAndDrag>.Instance.isDragAvail = true;
    }
}
