// The player's achievements as the server sends them; no script reads a member yet.
[System.Serializable]
public class PlayerAchievements
{
}
