/*
 * Handlers for closing popups. Each one re-enables quitting through LoadUI, shows the player UI
 * again, allows map dragging again and removes the popup root, either with a transition or by
 * destroying it directly. CloseSettings also applies settings when they exist. CloseEquipMenu
 * closes only when no powerup slot is empty; otherwise it shows an error and leaves the popup
 * open.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;

using MoreMountains.Tools;
using UnityEngine.UI;

using UnityEngine;

public class ExitPrefabPopup : MonoBehaviour {


	public GameObject playerUI;
	public GameObject parentObject;   
	public GameObject newMap;
	public TransitionController transitionController;
	public PowerupSlotsController slotsController;	
    MultipleObjectPooler pool;
    public void CloseThisPopupGeneric()
	{
		FindObjectOfType<LoadUI>().EnableQuit();
		playerUI.SetActive(true);
		Singleton<MapClickAndDrag>.Instance.isDragAvail = true;
		transitionController.TransitionToNewMenuDelete(parentObject, newMap);
	}

	public void CloseWithoutTransition()
	{
		FindObjectOfType<LoadUI>().EnableQuit();
        // If playerUI was not assigned, it falls back to the first PlayerUIController in the
        // scene.
        if (playerUI == null)
        {
            playerUI = FindObjectOfType<PlayerUIController>().gameObject;
        }
        playerUI.SetActive(true);
        Singleton<MapClickAndDrag>.Instance.isDragAvail = true;
		Destroy(parentObject);
	}

	public void CloseSettings()
	{
		FindObjectOfType<LoadUI>().EnableQuit();
		playerUI.SetActive(true);
		Singleton<MapClickAndDrag>.Instance.isDragAvail = true;
		if (Singleton<PlayerInformation>.Instance.settings != null)
		{
			Singleton<PlayerInformation>.Instance.UpdateSettings();
		}
		Destroy(parentObject);
	}

	public void CloseEquipMenu()
	{
      
		FindObjectOfType<LoadUI>().EnableQuit();
        // The pool is looked up by object name on every call. The Find call fails if no object
        // with that name exists.
        pool = GameObject.Find("Powerup_Spawner").GetComponent<MultipleObjectPooler>();
		if (slotsController.HasEmptySlots() == false)
		{
			playerUI.SetActive(true);
			Singleton<MapClickAndDrag>.Instance.isDragAvail = true;

			Dictionary<string, object> data = new Dictionary<string, object>
		{
			{"powerup1", Singleton<PlayerInformation>.Instance.powerups.Powerup1},
			{"powerup2", Singleton<PlayerInformation>.Instance.powerups.Powerup2},
			{"powerup3", Singleton<PlayerInformation>.Instance.powerups.Powerup3},
			{"player", Singleton<PlayerInformation>.Instance.player}
		};
			// The three equipped powerups and the player are sent to the server. Local powerups
			// are replaced only when the callback runs with the reply.
			StartCoroutine(Singleton<Server>.Instance.UpdatePowerups(data, returnPowerups =>
			{
				Singleton<PlayerInformation>.Instance.powerups = returnPowerups;
			}));
            // The pool refresh and the destroy run right away, before the server reply arrives, so
            // the pool is refreshed from the locally equipped powerups.
            pool.RefreshPowerupPool();
            Destroy(parentObject);
		}
		else
		{
			Singleton<ErrorPopupController>.Instance.SpawnErrorPopup("PLEASE EQUIP ALL 3 SLOTS WITH POWERUPS");
		}
	}


}
