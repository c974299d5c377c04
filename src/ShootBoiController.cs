/*
 * Fires one projectile from shootPos each time this object is enabled.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class ShootBoiController : MonoBehaviour
{

    public GameObject projectile;
    public Transform shootPos;
    public float projectileSpeed;

    public void OnEnable()
    {
        GameObject newProjectile = Instantiate(projectile);
        newProjectile.transform.position = shootPos.position;
        // Speed is projectileSpeed/10 times 0.75 of level speed: 20 and 8 give 2 × 6 = 12.
        newProjectile.GetComponent<ShootBoiBulletController>().StartMovingTowardPlayer(((projectileSpeed / 10f) * (Singleton<LevelManager>.Instance.Speed*0.75f)));

    }

}
