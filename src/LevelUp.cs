/// <summary>
/// Serializable level step: a level number and its RequiredExp value.
/// </summary>
[System.Serializable]
public class LevelUp
{
    public int Level;
    public int RequiredExp;
}
