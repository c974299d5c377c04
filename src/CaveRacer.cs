using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    /// <summary>
    /// The run's character. While shielded, an obstacle hit spends one shield use instead of killing it.
    /// </summary>
    public class CaveRacer : PlayableCharacter
    {
        public bool hasShield;
        public int shieldUses;

        // Obstacles are the Enemy-tagged enemies and the enemies' shots.
        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag != "Enemy" && other.GetComponent<EnemyProjectileController>() == null)
            {
                return;
            }
            if (!hasShield)
            {
                LevelManager.Instance.KillCharacter(this);
                return;
            }
            shieldUses--;
            if (shieldUses > 0)
            {
                GetComponent<BubbleController>().HitBubbleSound();
            }
            else
            {
                GetComponent<BubbleController>().PopBubble();
                hasShield = false;
            }
        }
    }
}
