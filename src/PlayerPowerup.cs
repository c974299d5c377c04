/// <summary>
/// Serializable pairing of a Powerup definition with a level in it.
/// </summary>
[System.Serializable]
public class PlayerPowerup
{
    public Powerup Powerup;
    public int Level;
}
