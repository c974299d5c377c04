/*
 * Opens the player profile over the map and, on exit, saves the equipped powerups to the server.
 * Opening hides the player UI, stops map dragging and sets up the powerup slots. Exiting is
 * refused with an error popup while any slot is empty. Otherwise the profile closes, dragging
 * returns, the three powerups and the player are sent through Server.UpdatePowerups, and the
 * powerup pool is refreshed.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.InfiniteRunnerEngine;

public class InformationClickController : MonoBehaviour
{
    public GameObject playerProfile;
    public GameObject playerUI;
    public PowerupSlotsController slotsController;
    public MultipleObjectPooler pool;

    public void InfoClick()
    {
        if (!Singleton<MapClickAndDrag>.Instance.isDragging)
        {
            playerProfile.SetActive(true);
            playerUI.SetActive(false);
            Singleton<MapClickAndDrag>.Instance.isDragAvail = false;
            slotsController.SetupSlots();
        }
    }

    public void InfoExit()
    {
        if (!slotsController.HasEmptySlots())
        {
            playerProfile.SetActive(false);
            playerUI.SetActive(true);
            Singleton<MapClickAndDrag>.Instance.isDragAvail = true;
            Dictionary<string, object> powerupDict = new Dictionary<string, object>
            {
                { "powerup1", Singleton<PlayerInformation>.Instance.powerups.Powerup1 },
                { "powerup2", Singleton<PlayerInformation>.Instance.powerups.Powerup2 },
                { "powerup3", Singleton<PlayerInformation>.Instance.powerups.Powerup3 },
                { "player", Singleton<PlayerInformation>.Instance.player }
            };

            StartCoroutine(Server.Instance.UpdatePowerups(powerupDict, (PlayerPowerups returnPowerups) =>
            {
                // The server's reply replaces the local powerups when the coroutine calls back,
                // which may be after RefreshPowerupPool below has run.
                Singleton<PlayerInformation>.Instance.powerups = returnPowerups; 
            }));

            pool.RefreshPowerupPool();
        }
        else
        {
            Singleton<ErrorPopupController>.Instance.SpawnErrorPopup("PLEASE EQUIP ALL 3 SLOTS WITH POWERUPS");
        }
    }
}
