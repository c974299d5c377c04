/// <summary>
/// Holds only a nested Rarity enum, ordered from Common up to Legendary.
/// </summary>
public class PlayerCosmetics
{
    public enum Rarity
    {
        Common,
        Rare,
        Epic,
        Legendary
    }
}
