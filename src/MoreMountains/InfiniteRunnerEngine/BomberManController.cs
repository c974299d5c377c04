using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{	
	public class BomberManController : MonoBehaviour 
	{
		/// <summary>
		/// Only objects carrying a PlayableCharacter get past the first check, and they must also
		/// be tagged Player; after both checks nothing further happens.
		/// </summary>
		protected virtual void OnTriggerEnter2D(Collider2D collidingObject)
		{
			PlayableCharacter player=collidingObject.GetComponent<PlayableCharacter>();			
			if (player==null) { return; }

			// if what we're colliding with isn't tagged as the Player, we do nothing and exit
			if (collidingObject.tag != "Player")
			{ 
				return; 
			}
			
		}
	}
}
