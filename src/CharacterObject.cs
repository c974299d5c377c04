/*
 * Pairs one server Character record with its gameplay and preview prefabs.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Cosmetics/Character", fileName = "CharacterObject")]
public class CharacterObject : ScriptableObject
{
    public Character character;
    public GameObject charPrefab;
    public GameObject charPreviewPrefab;
}
