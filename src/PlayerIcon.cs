/// <summary>
/// Serializable icon record: a PlayerIconID and its IconString.
/// </summary>
[System.Serializable]
public class PlayerIcon
{
    public int PlayerIconID;
    public string IconString;
}
