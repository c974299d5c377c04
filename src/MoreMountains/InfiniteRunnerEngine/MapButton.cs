using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// Add this class to a button in the map to enable level selection
	/// </summary>
	public class MapButton : MonoBehaviour 
	{
		public string LevelName;
		
		/// <summary>
		/// If the level isn't already selected, selects it. If it is selected, loads the selected level.
		/// </summary>
		public virtual void PressMapButton()
		{
			// The first press only moves the highlight here; a second press, with the emitter
			// already on this button, loads the level.
			if (Singleton<Map>.Instance.ActiveLevelParticleEmitter.transform.position != this.transform.position)
				MoveEmitter ();
			else
				Singleton<Map>.Instance.GoToLevel(LevelName);
        }
	
		/// <summary>
		/// Moves the highlight to this button
		/// </summary>
		public virtual void MoveEmitter()
		{
			Singleton<Map>.Instance.ActiveLevelParticleEmitter.transform.position = this.transform.position;
			// The displayed level name follows the highlight.
			Singleton<Map>.Instance.LevelNameText.text=LevelName;
		}
		
	}
}
