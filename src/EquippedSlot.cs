/*
 * Holds one equipped token: SetSlottedPowerup parents and centres the token under this slot and
 * writes its powerup number into PlayerInformation according to slotNum; ResetSlot empties the
 * slot again.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class EquippedSlot : MonoBehaviour
{
    public GameObject slottedPowerup;
    public int slotNum;

    public void SetSlottedPowerup(GameObject obj)
    {
        slottedPowerup = obj;
        slottedPowerup.transform.SetParent(transform);
        slottedPowerup.transform.localPosition = Vector2.zero;
        slottedPowerup.transform.localRotation = Quaternion.identity;
        // Only slotNum values 1 to 3 store a number; any other value just parents the token.
        switch (slotNum)
        {
            case 1:
                Singleton<PlayerInformation>.Instance.powerups.Powerup1 = slottedPowerup.GetComponent<PowerupToken>().powerupNum;
                break;
            case 2:
                Singleton<PlayerInformation>.Instance.powerups.Powerup2 = slottedPowerup.GetComponent<PowerupToken>().powerupNum;
                break;
            case 3:
                Singleton<PlayerInformation>.Instance.powerups.Powerup3 = slottedPowerup.GetComponent<PowerupToken>().powerupNum;
                break;
        }

    }

    /// <summary>
    /// Emptiness is judged by this reference alone; the powerup number stored in PlayerInformation
    /// is left as it was.
    /// </summary>
    public void ResetSlot()
    {
        slottedPowerup = null;
    }
}
