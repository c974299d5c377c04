using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;



/// <summary>
/// A class used to manage weapons
/// </summary>
public class WeaponController : Singleton<WeaponController> 
{
    public List<WeaponScript> weapons;

    private IEnumerator deactivatingCoroutine;

    public void ActivateWeaponWithBullet(int weaponIndex, List<GameObject> bullets, float dur, float speed, float wait, Sprite spr)
    {
        // Stops the pending timer while this weapon is still out, so the earlier pickup cannot
        // switch off the refreshed weapon early.
        if (weapons[weaponIndex].gameObject.activeSelf)
        {
            StopCoroutine(deactivatingCoroutine);
        }
        weapons[weaponIndex].gameObject.SetActive(true);
        
        weapons[weaponIndex].StartShooting(speed, dur, wait, bullets);     
       
        
        
        // This check runs after StartShooting, so isShooting reflects the state StartShooting
        // leaves, not the state before this pickup.
        if(weapons[weaponIndex].isShooting==true)
        {
            weapons[weaponIndex].DeleteSpray();

            // Add 500 points because player collects weapon earlier and pass hiding kind of pro
            Singleton<GameManager>.Instance.AddPoints(500);
        }

        // The reference is kept so a later pickup can cancel this timer. The weapon stays out for
        // its start delay and then the whole shooting duration.
        deactivatingCoroutine = DeactivateWeapon(wait + dur,weaponIndex);

        weapons[weaponIndex].AddSpray();

        StartCoroutine(deactivatingCoroutine);

    }

    /// <summary>
    /// After waitToStart seconds removes the spray and hides the weapon, which stops its shooting.
    /// </summary>
    public IEnumerator DeactivateWeapon(float waitToStart, int index)
    {
        yield return new WaitForSeconds(waitToStart);
        weapons[index].DeleteSpray();
        weapons[index].isShooting = false;
        weapons[index].gameObject.SetActive(false);
        
        
    }
}
