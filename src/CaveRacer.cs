using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    /// <summary>
    /// The run's character. While shielded, an obstacle hit spends one shield use instead of killing it.
    /// Up and down swipes move it one lane up or down.
    /// </summary>
    public class CaveRacer : PlayableCharacter
    {
        public bool hasShield;
        public int shieldUses;
        /// the height of one lane, and the top and bottom lanes counted from the starting lane (0)
        public float laneHeight;
        public int topLane, bottomLane;
        int lane;

        public override void UpStart() => ChangeLane(1);

        public override void DownStart() => ChangeLane(-1);

        protected virtual void ChangeLane(int direction)
        {
            if (lane + direction > topLane || lane + direction < bottomLane)
            {
                return;
            }
            lane += direction;
            transform.position += new Vector3(0, direction * laneHeight, 0);
        }

        // Obstacles are the Enemy-tagged enemies and the enemies' shots. A hit takes the hitter away, so a
        // revive does not bring the racer back inside it.
        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            EnemyProjectileController shot = other.GetComponent<EnemyProjectileController>();
            if (other.tag != "Enemy" && shot == null)
            {
                return;
            }
            EnemyController enemy = other.GetComponent<EnemyController>();
            if (enemy != null)
            {
                enemy.DestroyWithoutPoints();
            }
            if (shot != null)
            {
                shot.DestroyEnemyProjectile();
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
