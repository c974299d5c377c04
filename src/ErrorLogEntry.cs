/// <summary>
/// Serializable error report: a player ID, an error type and a message.
/// </summary>
[System.Serializable]
public class ErrorLogEntry
{
    public int PlayerID;
    public string Type;
    public string Error;
}
