/*
 * Serializable list of the player's powerups with levels, plus three slot IDs.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayerPowerups
{
    public List<PlayerPowerup> Powerups;
    public int Powerup1;
    public int Powerup2;
    public int Powerup3;
}
