/*
 * Serializable list of the player's bullet entries plus the current bullet's ID.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayersBullets
{
    public List<PlayersBullet> PBullets;
    public int CurrentBulletID;
}
