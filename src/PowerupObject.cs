/*
 * Pairs Powerup data with its prefab in a ScriptableObject asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Cosmetics/PowerupObj", fileName = "PowerupObject")]
public class PowerupObject : ScriptableObject
{
    public Powerup powerup;
    public GameObject powerupPrefab;
}
