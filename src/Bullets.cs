/*
 * Editor-creatable asset holding one bullet's short code, damage range, distance, speed and fire
 * rate.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Weapons/Bullets/Bullet Item", fileName = "Bullet Item")]
public class Bullets : ScriptableObject
{
    public string shortCode;
    public int damageMin;
    public int damageMax;
    public float distance;
    public float speed;
    public float  fireRate;
}
