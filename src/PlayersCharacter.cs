/// <summary>
/// Serializable wrapper holding a single Character record in its Character field.
/// </summary>
[System.Serializable]
public class PlayersCharacter
{
    public Character Character;
}
