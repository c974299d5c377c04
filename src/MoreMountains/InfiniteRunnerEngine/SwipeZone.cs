/*
 * Turns the swipes and presses reported by the MMSwipeZone base into InputManager calls, so a
 * swipe acts as the matching directional button press and a press as the main action.
 */
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
	public class SwipeZone : MMSwipeZone
	{
		protected override void Swipe()
		{
			// A swipe direction with no case here does nothing.
			switch(_swipeDirection)
			{
				case MMPossibleSwipeDirections.Down:
					Singleton<InputManager>.Instance.DownButtonDown();
					break;

				case MMPossibleSwipeDirections.Up:
					Singleton<InputManager>.Instance.UpButtonDown();
					break;

				case MMPossibleSwipeDirections.Left:
					Singleton<InputManager>.Instance.LeftButtonDown();
					break;

				case MMPossibleSwipeDirections.Right:
					Singleton<InputManager>.Instance.RightButtonDown();
					break;
			}
		}

		protected override void Press()
		{
			Singleton<InputManager>.Instance.MainActionButtonDown();
		}
	}
}
