using UnityEngine;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{	
	/// <summary>
	/// Add this class to a button to load a level, restart the current one, resume the game or reset the score from it.
	/// </summary>

	public class LevelSelector : MonoBehaviour
	{
		/// the name of the level to load when the level is clicked
		public string LevelName;
		/// <summary>
		/// Triggers a level load unconditionally
		/// </summary>
		public virtual void GoToLevel()
		{
			Singleton<LevelManager>.Instance.GotoLevel (LevelName);
		}
		
		/// <summary>
		/// Triggers a level load unconditionally
		/// </summary>
		public virtual void GoToLevel(string level)
		{
			Singleton<LevelManager>.Instance.GotoLevel (level);
		}
		
		/// <summary>
		/// Restarts the current level
		/// </summary>
		public virtual void RestartLevel()
		{
			if(Singleton<PlayerInformation>.Instance!=null)
			{
				// The flag is set before the reload so the reloaded scene can read it; without a
				// PlayerInformation instance the scene simply reloads.
				Singleton<PlayerInformation>.Instance.restartNoMenu=true;
			}

			// Reloads the active scene by name, so the current level starts over.
			SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
		}

		/// <summary>
		/// Backs to menu
		/// </summary>
		public virtual void BackToMenu()
		{
			// Same reload as RestartLevel, but restartNoMenu is not set here.
			SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
		}
		
		/// <summary>
		/// Resumes the game
		/// </summary>
		public virtual void Resume ()
		{
			Singleton<GameManager>.Instance.UnPause ();
		}
		
		/// <summary>
		/// Resets the player's score
		/// </summary>
		public virtual void ResetScore ()
		{
			SingleHighScoreManager.ResetHighScore();
		}

        /// <summary>
        /// Loads LevelName through the LevelManager, the same call as GoToLevel().
        /// </summary>
        public virtual void FadeOut()
        {
            Singleton<LevelManager>.Instance.GotoLevel(LevelName);
        }
    }
}
