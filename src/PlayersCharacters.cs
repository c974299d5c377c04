/*
 * Serializable lists of the player's characters and skins, plus the IDs of the current character
 * and skin.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayersCharacters
{
    public List<PlayersCharacter> PCharacters;
    public List<PlayersCharacterSkin> PCharactersSkins;
    public int CurrentCharacterID;
    public int CurrentCharacterSkinID;
}
