/// <summary>
/// Serializable powerup definition with upgrade costs for levels two through five.
/// </summary>
[System.Serializable]
public class Powerup
{
    public int PowerupID;
    public string Name;
    public int Level2Cost;
    public int Level3Cost;
    public int Level4Cost;
    public int Level5Cost;
}
