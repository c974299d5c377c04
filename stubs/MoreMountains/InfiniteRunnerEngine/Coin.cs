// Replacement of the Infinite Runner Engine asset's Coin: a gear that adds to the run's gears when picked by the character or the magnet.
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class Coin : PickableObject
    {
        /// the gears this coin is worth, before the coin multiplier
        public long GearsToAdd = 1;
        /// true once picked, so a second trigger in the same frame doesn't count it again
        public bool HasCollided = false;

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            if (HasCollided)
            {
                return;
            }
            base.OnTriggerEnter2D(other);
        }

        protected override void ObjectPicked()
        {
            HasCollided = true;
            PickupObject();
        }

        public virtual void PickupObject()
        {
            Singleton<GameManager>.Instance.AddCoins(GearsToAdd);
        }
    }
}
