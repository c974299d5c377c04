// Replacement of the Infinite Runner Engine asset's MultipleObjectPooler (MoreMountains.Tools): a pool of inactive copies of several prefabs.
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

namespace MoreMountains.Tools
{
    public class MultipleObjectPooler : MonoBehaviour
    {
        /// the number of copies pooled for each prefab
        public int PoolSize = 5;
        /// the prefabs the pool is made of
        public List<GameObject> Pool = new List<GameObject>();
        /// the inactive copies waiting in the pool, children of this object
        public List<GameObject> PooledGameObjects = new List<GameObject>();

        // Rebuilds the pool from the player's three equipped powerups, through PowerupsController's prefabs.
        public virtual void RefreshPowerupPool()
        {
            PlayerPowerups powerups = Singleton<PlayerInformation>.Instance.powerups;
            Pool.Clear();
            foreach (int powerupID in new[] { powerups.Powerup1, powerups.Powerup2, powerups.Powerup3 })
            {
                Pool.Add(Singleton<PowerupsController>.Instance.GetPowerupObjectByID(powerupID).powerupPrefab);
            }
            FillObjectPool();
        }

        protected virtual void FillObjectPool()
        {
            foreach (GameObject pooled in PooledGameObjects)
            {
                Destroy(pooled);
            }
            PooledGameObjects.Clear();
            foreach (GameObject prefab in Pool)
            {
                for (int i = 0; i < PoolSize; i++)
                {
                    GameObject pooled = Instantiate(prefab, transform);
                    pooled.name = prefab.name;
                    pooled.SetActive(false);
                    PooledGameObjects.Add(pooled);
                }
            }
        }
    }
}
