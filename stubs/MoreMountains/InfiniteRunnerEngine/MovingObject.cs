// Replacement of the Infinite Runner Engine asset's MovingObject: moves the object along Direction at its Speed scaled by the level's speed.
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class MovingObject : MonoBehaviour
    {
        /// this object's speed, relative to the level's (10 moves as fast as the level)
        public float Speed = 0f;
        public Vector3 Direction = Vector3.left;

        protected virtual void Update()
        {
            transform.Translate(Direction * (Speed / 10) * Singleton<LevelManager>.Instance.Speed * Time.deltaTime);
        }
    }
}
