/// <summary>
/// Serializable bullet catalogue entry: ID, BulletString key, display texts and cost.
/// </summary>
[System.Serializable]
public class PlayerBullet
{
    public int PlayerBulletID;
    public string BulletString;
    public string DisplayName;
    public string Prefix;
    public string TitleText;
    public string InfoText;
    public int Cost;
}
