using MoreMountains.Tools;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MoreMountains.InfiniteRunnerEngine
{	
	/// <summary>
	/// A class to manage the displaying and handling of the splash screen, triggers the level load at the end of it. Add it to an empty object in a scene.
	/// </summary>
	public class SplashScreen : MonoBehaviour 
	{
		/// the name of the next level to load
		public string FirstLevel;
		/// for how long the splash screen will be auto skipped, measured in seconds - disable with 0
		public float AutoSkipDelay = 2;
		/// the delay before the first level starts loading
		protected float _delayAfterClick = 1f;

        protected virtual void Start()
        {
            // The fader is switched off here and back on before loading, so the splash is framed
            // by the two fades.
            Singleton<GUIManager>.Instance.FaderOn(false, 1f);

            // Only delays above 1 second start the automatic load; with 0 or 1 this class never
            // advances to FirstLevel.
            if (AutoSkipDelay > 1)
            {
                _delayAfterClick = AutoSkipDelay;
                StartCoroutine(LoadFirstLevel());
            }
        }

        protected virtual IEnumerator LoadFirstLevel()
        {
            // Time to the scene change is the delay plus the 1 second fade, e.g. 2 + 1 = 3
            // seconds.
            yield return new WaitForSeconds(_delayAfterClick);
            Singleton<GUIManager>.Instance.FaderOn(true, 1f);
            yield return new WaitForSeconds(1f);
            SceneManager.LoadScene(FirstLevel);
        }
    }
}
