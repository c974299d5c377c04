/*
 * Places each powerup token into the equipped or unequipped area by matching tokens against the
 * player's three saved powerup numbers, and answers whether any equipped slot is still empty.
 * Placement happens once per component lifetime, and HasEmptySlots reports false until it has.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class PowerupSlotsController : MonoBehaviour
{
    public List<GameObject> powerupObjects;
    public NotEquippedSlots notEquippedController;
    public EquippedSlots equippedController;
    public GameObject powerupError;
    private bool alreadyActive;

    public void OnEnable() {
        SetupSlots();
    }

    public void SetupSlots() {
        if (!alreadyActive) {
            // Works on a copy so removals leave powerupObjects intact. Each loop breaks right
            // after Remove, because changing a list during foreach would throw on the next step.
            // Removal also keeps one token from filling two slots when two saved numbers are
            // equal.
            List<GameObject> tempObjects = new List<GameObject>(powerupObjects);
            foreach (GameObject obj in tempObjects) {
                if (obj.GetComponent<PowerupToken>().powerupNum == PlayerInformation.Instance.powerups.Powerup1) {
                    obj.GetComponent<PowerupToken>().AddToEquipped();
                    tempObjects.Remove(obj);
                    break;
                }
            }

            foreach (GameObject obj in tempObjects) {
                if (obj.GetComponent<PowerupToken>().powerupNum == PlayerInformation.Instance.powerups.Powerup2) {
                    obj.GetComponent<PowerupToken>().AddToEquipped();
                    tempObjects.Remove(obj);
                    break;
                }
            }

            foreach (GameObject obj in tempObjects) {
                if (obj.GetComponent<PowerupToken>().powerupNum == PlayerInformation.Instance.powerups.Powerup3) {
                    obj.GetComponent<PowerupToken>().AddToEquipped();
                    tempObjects.Remove(obj);
                    break;
                }
            }

            foreach (GameObject obj in tempObjects) {
                obj.GetComponent<PowerupToken>().AddToUnequipped();
            }

            alreadyActive = true;
        }
    }

    public bool HasEmptySlots() {
        if (alreadyActive) {
            return equippedController.HasAnEmptySlot();
        }
        return false;
    }


}
