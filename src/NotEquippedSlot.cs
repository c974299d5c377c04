/*
 * Holds a token in the unequipped area: it parents and centres the token as EquippedSlot does, but
 * records nothing in PlayerInformation.
 */
using UnityEngine;

public class NotEquippedSlot : MonoBehaviour
{
    public GameObject slottedPowerup;

    public void SetSlottedPowerup(GameObject obj)
    {
        slottedPowerup = obj;
        slottedPowerup.transform.SetParent(transform);
        slottedPowerup.transform.localPosition = Vector2.zero;
        slottedPowerup.transform.localRotation = Quaternion.identity;
    }

    public void ResetSlot()
    {
        slottedPowerup = null;
    }
}
