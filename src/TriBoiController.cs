/*
 * On every enable, spawns three bullets here in slots 0 to 2 at projectileSpeed / 15 times level
 * speed, e.g. 30 / 15 × 10 = 20.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

public class TriBoiController : MonoBehaviour
{
    public GameObject projectile;
    public float projectileSpeed;

    public void OnEnable() {
        for (int i = 0; i < 3; i++) {
            GameObject obj = Instantiate(projectile);
            obj.transform.position = transform.position;
            obj.GetComponent<TriBoiBulletController>().StartShooting(projectileSpeed / 15 * LevelManager.Instance.Speed, i);
        }
    }
}
