/*
 * On pickup, hands the multiplier, duration and icon sprite to GameManager.SetCoinMultiplier; the
 * defaults of 2 and 5 apply unless set in the inspector.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class CoinMultiplier : PickableObject
    {
        public Sprite sprite;
        public float coinMultiplier=2;
        public float duration=5;

        protected override void ObjectPicked()
        {
            Singleton<GameManager>.Instance.SetCoinMultiplier(coinMultiplier, duration, sprite);
        }
    }
}
