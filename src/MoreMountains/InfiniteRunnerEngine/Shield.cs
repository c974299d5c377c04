/*
 * On pickup, reads the player's Shield powerup level. If the first playable character has no
 * shield, it turns the shield and bubble on; if it already has one, it adds 500 points instead. In
 * both cases it then sets the shield's remaining uses.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class Shield : PickableObject
    {
        public Sprite actualSprite;

        protected override void ObjectPicked()
        {
            int shieldNum = 0;
            // Levels 1 to 5 give that many uses; any other level leaves 0.
            switch (Singleton<PlayerInformation>.Instance.powerups.Powerups.Find(a => a.Powerup.PowerupID == (int)Powerups.Shield).Level)
            {
                case 1:
                    shieldNum = 1;
                    break;
                case 2:
                    shieldNum = 2;
                    break;
                case 3:
                    shieldNum = 3;
                    break;
                case 4:
                    shieldNum = 4;
                    break;
                case 5:
                    shieldNum = 5;
                    break;
            }

            if (!Singleton<LevelManager>.Instance.CurrentPlayableCharacters[0].GetComponent<CaveRacer>().hasShield)
            {
                Singleton<LevelManager>.Instance.CurrentPlayableCharacters[0].GetComponent<CaveRacer>().hasShield = true;
                Singleton<LevelManager>.Instance.CurrentPlayableCharacters[0].GetComponent<BubbleController>().SetBubbleActive();
            }
            else
            {
                Singleton<GameManager>.Instance.AddPoints(500);
            }

            // This runs in both branches, so picking up a shield while already shielded also
            // refills the uses to the level's count.
            Singleton<LevelManager>.Instance.CurrentPlayableCharacters[0].GetComponent<CaveRacer>().shieldUses = shieldNum;
        }
    }
}
