using System.Linq;
using MoreMountains.Tools;
using UnityEngine;



namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// A Pickable object that activates a weapon for a limited time when touched
	/// </summary>
	public class WeaponPickup : PickableObject
	{

		public int weaponIndex;
		public float duration;
		public float speed;
		public float waitTime;
		public Sprite sprite;


		/// <summary>
		/// When the pickup is touched, we set the duration from the powerup level and activate the weapon with the player's current bullet
		/// </summary>
		protected override void ObjectPicked()
		{	
			// Only levels 1 to 5 set the duration; any other level keeps the value assigned in the
			// Inspector. Find returns null when the player has no gun (Dash) powerup, so that entry must exist.
			switch (Singleton<PlayerInformation>.Instance.powerups.Powerups.Find( a => a.Powerup.PowerupID == (int)Powerups.Dash).Level)
            {
                case 1:
                    duration = 8;
                    break;
                case 2:
                    duration = 10;
                    break;
                case 3:
                    duration = 14;
                    break;
                case 4:
                    duration = 20;
                    break;
                case 5:
                    duration = 30;
                    break;
            }
			
			// The bullet prefabs come from the player's currently selected bullet ID, so changing
			// the selection later does not affect a weapon already firing.
			Singleton<WeaponController>.Instance.ActivateWeaponWithBullet(weaponIndex, Singleton<PlayerBulletsController>.Instance.GetBulletObjectByID(Singleton<PlayerInformation>.Instance.bullets.CurrentBulletID).bulletPrefabs, duration, speed, waitTime, sprite);
		}
	}
}
