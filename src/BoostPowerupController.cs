/*
 * When the boost pickup is collected, this looks up the player's Boost powerup level, picks a
 * duration and speed multiplier for that level, and passes both to the level manager.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class BoostPowerupController : PickableObject
{
    public float duration;
    public float speedMultiplier;

    protected override void ObjectPicked()
    {
        // Levels 1 to 5 map to fixed pairs; for example, level 3 gives 7 seconds at six times
        // speed. Any other level leaves the values set in the inspector.
        switch(Singleton<PlayerInformation>.Instance.powerups.Powerups.Find(r => r.Powerup.PowerupID == (int)Powerups.Boost).Level)
        {
            case 1:
                duration = 5;
                speedMultiplier = 4f;
                break;
            case 2:
                duration = 6;
                speedMultiplier = 5f;
                break;
            case 3:
                duration = 7;
                speedMultiplier = 6f;
                break;
            case 4:
                duration = 8;
                speedMultiplier = 7f;
                break;
            case 5:
                duration = 8;
                speedMultiplier = 9f;
                break;
        }

        Singleton<LevelManager>.Instance.BoostPlayerEntry(speedMultiplier, duration);
    }
}
