/*
 * Opens and closes the leaderboards menu over the map, hiding the player UI and turning map
 * dragging off while it is open. A click during a drag is ignored.
 */
using UnityEngine;

public class LeaderboardsClickController : MonoBehaviour
{
    public GameObject leaderboardsMenu;
    public GameObject playerUI;

    public void LeaderboardClick()
    {
        if (!MoreMountains.Tools.Singleton<MapClickAndDrag>.Instance.isDragging)
        {
            leaderboardsMenu.SetActive(true);
            playerUI.SetActive(false);
            MoreMountains.Tools.Singleton<MapClickAndDrag>.Instance.isDragAvail = false;
        }
    }

    public void LeaderboardExit()
    {
        leaderboardsMenu.SetActive(false);
        playerUI.SetActive(true);
        MoreMountains.Tools.Singleton<MapClickAndDrag>.Instance.isDragAvail = true;
    }
}
