/*
 * Loads NextLevelName through LoadingSceneManager when MainAction is pressed or GoToLevel is
 * called.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
	public class StartScreen : Singleton<StartScreen> {

		public string NextLevelName;

		protected virtual void Update () {
			// GetButtonDown is true only on the press frame, so holding the button doesn't reload
			// every frame.
			if (Input.GetButtonDown("MainAction"))
				GoToLevel();
		}

		public virtual void GoToLevel()
		{
			LoadingSceneManager.LoadScene(NextLevelName);
		}
	}
}
