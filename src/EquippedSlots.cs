/*
 * Searches the equipped slots in list order for one whose slottedPowerup is null; FirstEmptySlot
 * returns that slot, or null when every slot is filled, and HasAnEmptySlot reports the same test
 * as a bool.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquippedSlots : MonoBehaviour
{
    public List<EquippedSlot> equippedSlots;

    public EquippedSlot FirstEmptySlot()
    {
        foreach (EquippedSlot slot in equippedSlots)
        {
            if (slot.slottedPowerup == null)
            {
                return slot;
            }
        }
        return null;
    }

    public bool HasAnEmptySlot()
    {
        foreach (EquippedSlot slot in equippedSlots)
        {
            if (slot.slottedPowerup == null)
            {
                return true;
            }
        }
        return false;
    }
}
