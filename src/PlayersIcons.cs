/*
 * Serializable list of the player's icon entries plus the current icon's ID.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayersIcons
{
    public List<PlayersIcon> PIcons;
    public int CurrentIconID;
}
