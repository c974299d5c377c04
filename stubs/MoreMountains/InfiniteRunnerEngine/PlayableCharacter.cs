// Replacement of the Infinite Runner Engine asset's PlayableCharacter: the base of the run's character, receiving the InputManager's actions.
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PlayableCharacter : MonoBehaviour
    {
        public virtual void MainActionStart() { }

        public virtual void UpStart() { }

        public virtual void DownStart() { }

        public virtual void LeftStart() { }

        public virtual void RightStart() { }

        // Called by LevelManager.KillCharacter.
        public virtual void Die()
        {
            Destroy(gameObject);
        }
    }
}
