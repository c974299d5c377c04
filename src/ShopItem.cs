/*
 * Editor-created shop item asset: a type tag plus arrays of sprites, costs, short codes and
 * display names.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Shop Item", menuName = "Shop/Shop Item")]
public class ShopItem: ScriptableObject {
    public enum ItemType {
        Character,
        Vehicle,
        Weapon,
        Powerup
    }

    public ItemType type;
    public Sprite[] itemSprite;
    public int[] itemCost;
    public string[] shortCode;
    public string[] displayName;
}
