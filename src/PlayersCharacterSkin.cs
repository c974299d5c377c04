/// <summary>
/// Serializable wrapper holding a single CharacterSkin record in its CharacterSkin field.
/// </summary>
[System.Serializable]
public class PlayersCharacterSkin
{
    public CharacterSkin CharacterSkin;
}
