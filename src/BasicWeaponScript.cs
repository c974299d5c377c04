using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasicWeaponScript : MonoBehaviour {

    private float fireRate;

    public GameObject bullet;
    public GameObject bulletPosition;
    private Vector2 bulletVector;

    /// <summary>
    /// Fire rate is read and the shooting loop started each time the weapon is switched on, since
    /// switching it off stops the loop.
    /// </summary>
    void OnEnable()
    {
        //Getting fire rate from scriptable object
        fireRate = bullet.GetComponent<AmmoHolder>().bullet.fireRate;
        StartCoroutine(ShootCoroutine(fireRate));

    }

    /// <summary>
    /// Waits before each shot, so the first bullet appears one fireRate after start. The loop stops
    /// only when the object is disabled or destroyed.
    /// </summary>
    IEnumerator ShootCoroutine(float fireRate)
    {
        //This fires the bullet using the fireRate as the delay 
        while (true)
        {
            yield return new WaitForSeconds(fireRate);
            Shoot();
        }
    }


    void Shoot()
    {
        //This function spawns the bullet at the bullet position
        bulletVector = bulletPosition.transform.position;
        Instantiate(bullet, bulletVector, Quaternion.identity);
    }
}
