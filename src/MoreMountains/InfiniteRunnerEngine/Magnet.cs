/*
 * On pickup, sets the magnet duration from the player's Magnet powerup level and passes it, with
 * the icon sprite, to GameManager.SetMagnetPowerup.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class Magnet : PickableObject
    {
        public Sprite sprite;
        public float duration=5;

        protected override void ObjectPicked()
        {
            PlayerPowerup powerup = Singleton<PlayerInformation>.Instance.powerups.Powerups.Find(a => a.Powerup.PowerupID == (int)Powerups.Magnet);
            // Levels 1 to 5 map to 6, 10, 15, 22 and 30 seconds, so level 3 gives 15; any other
            // level keeps the field's current value, which is 5 by default.
            switch (powerup.Level)
            {
                case 1:
                    duration = 6f;
                    break;
                case 2:
                    duration = 10f;
                    break;
                case 3:
                    duration = 15f;
                    break;
                case 4:
                    duration = 22f;
                    break;
                case 5:
                    duration = 30f;
                    break;
            }

            Singleton<GameManager>.Instance.SetMagnetPowerup(duration, sprite);
        }
    }
}
