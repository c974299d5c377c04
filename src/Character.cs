/// <summary>
/// Serializable record of one character: ID, names, description and cost.
/// </summary>
[System.Serializable]
public class Character
{
    public int CharacterID;
    public string Name;
    public string DisplayName;
    public string Description;
    public int Cost;
}
