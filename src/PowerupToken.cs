/*
 * Moves a powerup token between the unequipped and equipped slot groups. The token tracks where it
 * sits through notEquippedSlot and equippedSlot, setting one and nulling the other on each move. A
 * click toggles its place and plays an effect and a sound.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class PowerupToken : MonoBehaviour
{
    public GameObject notEquippedSlot;
    public GameObject equippedSlot;
    public GameObject clickEffect;
    public AudioClip clickSound;
    public NotEquippedSlots notEquippedSlotsController;
    public EquippedSlots equippedSlotsController;
    public int powerupNum;

    public void MoveTokenOnClick()
    {
        // A null notEquippedSlot means the token is equipped, so the click sends it back to the
        // first free unequipped slot.
        if (notEquippedSlot == null)
        {
            equippedSlot.GetComponent<EquippedSlot>().ResetSlot();
            NotEquippedSlot firstAvailableSlot = notEquippedSlotsController.FirstEmptySlot();
            notEquippedSlot = firstAvailableSlot.gameObject;
            equippedSlot = null;
            firstAvailableSlot.SetSlottedPowerup(gameObject);
        }
        else
        {
            // Equipping happens only when an equipped slot is free; otherwise the token stays
            // where it is, though the effect and sound still play.
            if (equippedSlotsController.FirstEmptySlot() != null)
            {
                notEquippedSlot.GetComponent<NotEquippedSlot>().ResetSlot();
                EquippedSlot firstAvailableSlot = equippedSlotsController.FirstEmptySlot();
                equippedSlot = firstAvailableSlot.gameObject;
                notEquippedSlot = null;
                firstAvailableSlot.SetSlottedPowerup(gameObject);
            }
        }

        GameObject clickEffectObj = Instantiate(clickEffect,transform);
        clickEffectObj.transform.localPosition = Vector2.zero;
        Singleton<SoundsController>.Instance.PlaySoundEffect(clickSound);
    }

    /// <summary>
    /// Places the token straight into the first free equipped slot without clearing any slot it
    /// held before.
    /// </summary>
    public void AddToEquipped()
    {
        EquippedSlot firstAvailableSlot = equippedSlotsController.FirstEmptySlot();
        equippedSlot = firstAvailableSlot.gameObject;
        notEquippedSlot = null;
        firstAvailableSlot.SetSlottedPowerup(gameObject);
    }

    public void AddToUnequipped()
    {
        NotEquippedSlot firstAvailableSlot = notEquippedSlotsController.FirstEmptySlot();
        notEquippedSlot = firstAvailableSlot.gameObject;
        equippedSlot = null;
        firstAvailableSlot.SetSlottedPowerup(gameObject);
    }
}
