/*
 * Switches a menu between three panels, characters, weapons and powerups, keeping exactly one
 * active, and shows the characters panel whenever the component is enabled. Leaving the powerups
 * panel is refused with an error popup while the slots controller reports an empty equipped slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class PaperStackController : MonoBehaviour
{
    public GameObject characters;
    public GameObject weapons;
    public GameObject powerups;
    public GameObject errorPopup;
    public PowerupSlotsController slotsController;

    private void OnEnable() {
        ChangeToCharacters();
    }

    public void ChangeToCharacters(bool isFromPowerups = false) {
        // The slot check applies only when the caller says it is leaving the powerups panel; other
        // callers switch unconditionally. HasEmptySlots answers false before the slots have been
        // set up, so the switch is allowed then.
        if (isFromPowerups) {
            if (!slotsController.HasEmptySlots()) {
                characters.SetActive(true);
                weapons.SetActive(false);
                powerups.SetActive(false);
            } else {
                Singleton<ErrorPopupController>.Instance.SpawnErrorPopup("PLEASE EQUIP ALL 3 SLOTS WITH POWERUPS");
            }
        } else {
            characters.SetActive(true);
            weapons.SetActive(false);
            powerups.SetActive(false);
        }
    }

    public void ChangeToWeapons(bool isFromPowerups = false) {
        if (isFromPowerups) {
            if (!slotsController.HasEmptySlots()) {
                characters.SetActive(false);
                weapons.SetActive(true);
                powerups.SetActive(false);
            } else {
                Singleton<ErrorPopupController>.Instance.SpawnErrorPopup("PLEASE EQUIP ALL 3 SLOTS WITH POWERUPS");
            }
        } else {
            characters.SetActive(false);
            weapons.SetActive(true);
            powerups.SetActive(false);
        }
    }

    public void ChangeToPowerups() {
        characters.SetActive(false);
        weapons.SetActive(false);
        powerups.SetActive(true);
    }
}
