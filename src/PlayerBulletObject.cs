/*
 * Pairs a server bullet record with every bullet and preview prefab whose name contains its bullet
 * string.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Cosmetics/BulletObject", fileName = "BulletObject")]
public class PlayerBulletObject : ScriptableObject
{
    public PlayerBullet bullet;
    public List<GameObject> bulletPrefabs = new List<GameObject>();
    public List<GameObject> previewBulletPrefabs = new List<GameObject>();
}
