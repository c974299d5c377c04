using UnityEngine;

namespace MoreMountains.Tools
{	
	/// <summary>
	/// Possible spawner types : enemy, powerup, weapon, coin
	/// </summary>
	public enum SpawnerType { Enemy, Powerup, Weapon, Coin };
}
