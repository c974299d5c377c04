/// <summary>
/// Serializable wrapper holding a single PlayerIcon record in its Icon field.
/// </summary>
[System.Serializable]
public class PlayersIcon
{
    public PlayerIcon Icon;
}
