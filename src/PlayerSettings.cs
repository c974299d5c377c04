/// <summary>
/// Serializable audio and SFX levels plus two filter on/off flags.
/// </summary>
[System.Serializable]
public class PlayerSettings
{
    public float AudioLevel;
    public float SFXLevel;
    public bool FiltersEnabled;
    public bool BWEnabled;
}
