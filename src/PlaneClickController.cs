/*
 * When the plane is clicked and no map drag is in progress, this hides the map and player UI,
 * shows the in-game stats, turns off map dragging and starts the level through LevelManager.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

public class PlaneClickController : MonoBehaviour
{

    public GameObject newMap;
    public GameObject playerUI;
    public GameObject inGameStats;

    public void PlaneClick()
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            newMap.SetActive(false);
            playerUI.SetActive(false);
            inGameStats.SetActive(true);
            MapClickAndDrag.Instance.isDragAvail = false;

            LevelManager.Instance.StartLevelExternal();
        }
    }
}
