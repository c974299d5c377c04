/// <summary>
/// Serializable player account record, with equality defined field by field instead of by
/// reference.
/// </summary>
[System.Serializable]
public class Player
{
    public int PlayerID;
    public string UserName;
    public string Email;
    public string FBID;
    public long Gears;
    public int Level;
    public long Experience;
    public long TotalKills;
    public long TotalScore;
    public long HighestScore;
    public bool GearsMultiplier;
    public bool ExperienceMultiplier;

    // Compared by value: Server.LogError treats a player equal to new Player() as no player.
    public override bool Equals(object obj)
    {
        Player other = obj as Player;
        return other != null && PlayerID == other.PlayerID && UserName == other.UserName && Email == other.Email
            && FBID == other.FBID && Gears == other.Gears && Level == other.Level && Experience == other.Experience
            && TotalKills == other.TotalKills && TotalScore == other.TotalScore && HighestScore == other.HighestScore
            && GearsMultiplier == other.GearsMultiplier && ExperienceMultiplier == other.ExperienceMultiplier;
    }

    /// <summary>
    /// Equals compares every field, but the hash uses only PlayerID; equal players share a
    /// PlayerID, so they still hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return PlayerID;
    }

    /// <summary>
    /// ReferenceEquals avoids recursing into this operator: two nulls are equal, and a non-null
    /// left side defers to Equals, which returns false against null.
    /// </summary>
    public static bool operator ==(Player a, Player b)
    {
        return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
    }

    public static bool operator !=(Player a, Player b)
    {
        return !(a == b);
    }
}
