/*
 * Defines the four directions a swipe can be classified into.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
	public enum MMPossibleSwipeDirections { Up, Down, Left, Right }
}
