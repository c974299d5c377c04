/// <summary>
/// Serializable skin record, tied to a character by CharacterID, with cost.
/// </summary>
[System.Serializable]
public class CharacterSkin
{
    public int CharacterSkinID;
    public int CharacterID;
    public string Name;
    public string DisplayName;
    public int Cost;
}
