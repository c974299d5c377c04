/*
 * Shop asset holding a coin offer's image, price text and store name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Coin Purchase Item", menuName = "Shop/Coin Purchase Item")]
public class CoinPurchaseItem : ScriptableObject
{
    public Sprite coinImage;
    public string price;
    public string storeName;
}
