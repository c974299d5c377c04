/*
 * Pairs a server skin record with its prefabs and store sprite; CharactersController builds these
 * at runtime.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Cosmetics/Character", fileName = "CharacterObject")]
public class CharacterSkinObject : ScriptableObject
{
    public CharacterSkin character;
    public Sprite storeSprite;
    public GameObject charPrefab;
    public GameObject charPreviewPrefab;
}
