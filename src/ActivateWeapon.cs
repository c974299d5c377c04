/*
 * When this pickup is collected, the code takes the first playable character from LevelManager and
 * gets the weapons controller from that character's children. Each weapon in the controller's
 * in-game list whose name contains weaponName is then switched on for duration seconds by a
 * coroutine that runs on that controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;


public class ActivateWeapon : PickableObject
{
    public string shortCode;

    public string weaponName;

    public int duration;

    public int chance;

    protected override void ObjectPicked()
    {
        PlayableCharacter player = LevelManager.Instance.CurrentPlayableCharacters[0];        
        OnCharacterWeaponsController weaponsController = player.GetComponentInChildren<OnCharacterWeaponsController>();
        
        foreach (GameObject weapon in weaponsController.inGameWeapons)
        {
            // The match is a substring test, so a weaponName of "Gun" also matches a weapon named
            // "TripleGun".
            if (weapon.name.Contains(weaponName))
            {
                print("WEAPONNAME MATCH");
                // This cancels the controller's pending coroutines, including an earlier
                // activation's wait, before the new one starts.
                weaponsController.StopAllCoroutines();
                weaponsController.StartCoroutine(Activate(weapon));
            }
        }
    }

    /// <summary>
    /// Runs on the character's weapons controller, since the pickup is switched off once picked.
    /// </summary>
    protected IEnumerator Activate(GameObject weapon)
    {
        print("IENUMERATOR FIRED");
        weapon.SetActive(true);
        yield return new WaitForSeconds(duration);
        weapon.SetActive(false);
    }
}
