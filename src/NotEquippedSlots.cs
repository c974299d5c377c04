/*
 * Returns the first unequipped slot, in list order, whose slottedPowerup is null, or null when
 * every slot holds a token.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotEquippedSlots : MonoBehaviour
{
    public List<NotEquippedSlot> notEquippedSlots;

    public NotEquippedSlot FirstEmptySlot()
    {
        foreach (NotEquippedSlot slot in notEquippedSlots)
        {
            if (slot.slottedPowerup == null)
            {
                return slot;
            }
        }
        return null;
    }
}
