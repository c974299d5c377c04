// Replacement of the Infinite Runner Engine asset's MMSwipeZone (MoreMountains.Tools): turns a touch into a press or a swipe with its direction.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMSwipeZone : MonoBehaviour
    {
        /// a touch that moves less than this (in pixels) between its start and its end is a press
        public float MinimalSwipeLength = 50f;

        protected MMPossibleSwipeDirections _swipeDirection;
        protected Vector2 _firstTouchPosition;

        protected virtual void Update()
        {
            if (Input.touchCount == 0)
            {
                return;
            }
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                _firstTouchPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                Vector2 swipe = touch.position - _firstTouchPosition;
                if (swipe.magnitude < MinimalSwipeLength)
                {
                    Press();
                    return;
                }
                if (System.Math.Abs(swipe.x) > System.Math.Abs(swipe.y))
                {
                    _swipeDirection = swipe.x > 0 ? MMPossibleSwipeDirections.Right : MMPossibleSwipeDirections.Left;
                }
                else
                {
                    _swipeDirection = swipe.y > 0 ? MMPossibleSwipeDirections.Up : MMPossibleSwipeDirections.Down;
                }
                Swipe();
            }
        }

        protected virtual void Swipe() { }

        protected virtual void Press() { }
    }
}
