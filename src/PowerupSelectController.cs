/*
 * Rebuilds the powerup selection list for a chosen slot. Each reset destroys the current children,
 * stores the slot number and then populates the list again; enabling the object resets it to slot
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class PowerupSelectController : MonoBehaviour
{
    public GameObject powerupShopPrefab;
    public GameObject equippedPrefab;
    public GameObject selectedPowerupFrame;
    public GameObject currentPowerupFrame;
    public PowerupSlotsController slotsController;
    public MultipleObjectPooler powerupPool;
    public int currentSelectedSlot = 1;

    public void OnEnable()
    {
        ResetPowerups(1);
    }

    public void ResetPowerups(int currentNumberSlot)
    {
        DeletePowerups();
        currentSelectedSlot = currentNumberSlot;
        PopulatePowerups();
    }

    private void PopulatePowerups()
    {

    }

    private void DeletePowerups()
    {
        // Destroy is deferred to the end of the frame, so the removals do not disturb the loop
        // over children.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
