/// <summary>
/// Powerup kinds numbered from 1, so 0 matches no kind.
/// </summary>
public enum Powerups
{
    Shield = 1,
    Magnet = 2,
    Dash = 3,
    Boost = 4
}
