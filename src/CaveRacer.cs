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
    }
}
