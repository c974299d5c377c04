/*
 * Opens the shop menu over the map and closes it again, swapping it with the player UI. A click is
 * ignored while the map is being dragged. Map dragging is re-enabled on exit.
 */
using UnityEngine;

public class ElmenexClickController : MonoBehaviour {
    public GameObject shopMenu;
    public GameObject playerUI;
	
    public void ElmenexClick()
    {
        if (!MoreMountains.Tools.Singleton<MapClickAndDrag>.Instance.isDragging)
        {
            shopMenu.SetActive(true);
            playerUI.SetActive(false);
            // Map dragging stays off until ElmenexExit turns it back on.
            MoreMountains.Tools.Singleton<MapClickAndDrag>.Instance.isDragAvail = false;
        }
    }

    public void ElmenexExit()
    {
        shopMenu.SetActive(false);
        playerUI.SetActive(true);
        MoreMountains.Tools.Singleton<MapClickAndDrag>.Instance.isDragAvail = true;
    }
}
