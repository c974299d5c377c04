// The player's quests as the server sends them; no script reads a member yet.
[System.Serializable]
public class PlayerQuests
{
}
