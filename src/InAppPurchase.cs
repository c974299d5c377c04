/// <summary>
/// Serializable in-app product: its store ProductID and a gears count.
/// </summary>
[System.Serializable]
public class InAppPurchase
{
    public string ProductID;
    public long Gears;
}
