/// <summary>
/// Serializable wrapper holding a single PlayerBullet in its Bullet field.
/// </summary>
[System.Serializable]
public class PlayersBullet
{
    public PlayerBullet Bullet;
}
