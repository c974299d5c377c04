/*
 * Pairs a server icon record with its normal and selected sprites.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Cosmetics/IconObject", fileName = "IconObject")]
public class PlayerIconObject : ScriptableObject
{
    public PlayerIcon icon;
    public Sprite playerIconSprite;
    public Sprite playerIconSelectedSprite;
}
