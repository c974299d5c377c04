/*
 * Destroys an enemy projectile, first spawning its explosion at the same position and rotation
 * when one is assigned.
 */
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;

public class EnemyProjectileController : MonoBehaviour
{
    public GameObject explosionPrefab;

    public void DestroyEnemyProjectile ()
    {
        if (explosionPrefab != null)
        {
            Instantiate(explosionPrefab, transform.position, transform.rotation);
        }
        Destroy(gameObject);
    }
}
