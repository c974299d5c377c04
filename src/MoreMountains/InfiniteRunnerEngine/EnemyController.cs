/*
 * Tracks an enemy's health and removes the enemy once health reaches zero. Removal deactivates
 * rather than destroys, and it deactivates the parent instead when isChild is set. DestroyObj
 * spawns the optional explosion, then credits pointWorth and one kill to GameManager.
 * DestroyWithoutPoints only deactivates.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class EnemyController : MonoBehaviour
    {
        public int timeToSpawn;
        public float health;
        public int pointWorth;

        public GameObject explosionPrefab;

        public bool isChild;

        public void OnEnable()
        {
            // Each enable picks a random sorting order from 0 to 49, which varies which enemies
            // draw on top.
            GetComponent<SpriteRenderer>().sortingOrder = Random.Range(0, 50);
        }

        /// <summary>
        /// A hit on an enemy that is already switched off awards nothing more.
        /// </summary>
        public void TakeDamage(float damage)
        {
            health -= damage;
            if(health <= 0 && gameObject.activeInHierarchy)
            {
                DestroyObj();
            }
        }

        public void DestroyObj()
        {
            if(explosionPrefab != null)
            {
                Instantiate(explosionPrefab, transform.position, transform.rotation);
            }
            if (gameObject != null)
            {
                if (!isChild)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.transform.parent.gameObject.SetActive(false);
                }
            }
            // Points and the kill are credited after deactivation, whether the enemy or its parent
            // was the object switched off.
            Singleton<GameManager>.Instance.AddPoints(pointWorth);
            Singleton<GameManager>.Instance.AddKilledEnemies(1);
        }

        public void DestroyWithoutPoints()
        {
            if (!isChild)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
