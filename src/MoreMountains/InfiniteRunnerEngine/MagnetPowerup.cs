/*
 * Pulls gear-tagged objects toward the player while the game manager reports a magnet. ShowMagnet
 * reads the player's magnet level to set the pull radius and shows the magnet visual, and
 * HideMagnet hides it again. Each frame, Update finds every collider within that radius of
 * magnetPos and moves the gears toward it. ShowMagnet must run first, because collectRadius is
 * only set there.
 */
using MoreMountains.Tools;
using System;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class MagnetPowerup : MonoBehaviour
    {
        public float collectRadius;
        public float moveSpeed;
        public GameObject magnetPos;
        public GameObject magnetObject;
        public void ShowMagnet()
        {
            PlayerPowerups powerups = Singleton<PlayerInformation>.Instance.powerups;
            // If the player has no magnet entry, Find returns null and the switch throws.
            PlayerPowerup magnet = powerups.Powerups.Find(a => a.Powerup.PowerupID == (int)Powerups.Magnet);
            // Levels 1 to 5 give radii of 6, 8, 12, 15 and 20; any other level leaves the previous
            // radius unchanged.
            switch (magnet.Level)
            {
                case 1:
                    this.collectRadius = 6f;
                    break;
                case 2:
                    this.collectRadius = 8f;
                    break;
                case 3:
                    this.collectRadius = 12f;
                    break;
                case 4:
                    this.collectRadius = 15f;
                    break;
                case 5:
                    this.collectRadius = 20f;
                    break;
            }

            magnetObject.SetActive(true);
        }
        public void HideMagnet()
        {
            magnetObject.SetActive(false);
        }
        // Update is called once per frame
        void Update()
        {
            if (Singleton<GameManager>.Instance.HasMagnet == true)
            {
                // OverlapCircleAll returns every 2D collider inside the circle, so untagged
                // colliders are filtered out in the loop below.
                Collider2D[] collection = Physics2D.OverlapCircleAll(magnetPos.transform.position, collectRadius);

                if (collection.Length > 0)
                {
                    for (int i = 0; i < collection.Length; i++)
                    {
                        if (collection[i].gameObject.tag.Contains("gear"))
                        {
                            // The pull is 1.2 times the level speed, so a level speed of 10 moves
                            // a gear 12 units a second. MoveTowards stops at magnetPos and never
                            // overshoots it.
                            float speed = (Singleton<LevelManager>.Instance.Speed * 1.2f);
                            collection[i].gameObject.transform.position = Vector3.MoveTowards(collection[i].gameObject.transform.position, magnetPos.transform.position, Time.deltaTime * speed);
                        }
                    }
                }
            }
        }
    }
}
