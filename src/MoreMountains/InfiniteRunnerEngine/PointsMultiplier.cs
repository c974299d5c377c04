/*
 * On pickup, passes the points multiplier and duration to GameManager.SetPointsMultiplier; they
 * are 2 and 5 by default unless changed in the inspector.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PointsMultiplier : PickableObject
    {
        public float pointsMultiplier=2;
        public float duration=5;

        protected override void ObjectPicked()
        {
            Singleton<GameManager>.Instance.SetPointsMultiplier(pointsMultiplier, duration);
        }
    }
}
