/*
 * Builds the in-memory catalogue of characters and skins from server records and answers lookups
 * over it. Characters are fetched and wrapped in CharacterObjects with prefabs matched by name,
 * and only after that are skins fetched, since a skin's store sprite can fall back to its base
 * character's sprite. The available lists keep only objects whose IDs appear in the ID lists set
 * in the inspector. Prefab and sprite lookups return the first asset whose name contains the given
 * text, or null. Ownership checks compare IDs with the player's owned characters and skins held by
 * PlayerInformation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class CharactersController : Singleton<CharactersController>
{
    /// <summary>
    /// Holds the very list passed to BuildCharacterObjects, so its entries carry the "_default"
    /// suffix added there.
    /// </summary>
    public List<Character> databaseCharacters;
    public List<CharacterSkin> databaseSkins;

    /// <summary>
    /// These are prefab pools searched by name substring; the first match wins, so list order
    /// matters when names overlap.
    /// </summary>
    public List<GameObject> characterPrefabs;
    public List<GameObject> characterPreviewPrefabs;
    public List<CharacterObject> characters;
    public List<CharacterObject> availableCharacters;
    /// <summary>
    /// Decides which built characters enter availableCharacters, so it must be filled before the
    /// server fetch completes.
    /// </summary>
    public List<int> availableCharactersIDs;

    public List<CharacterSkinObject> characterSkins;
    public List<CharacterSkinObject> availableCharacterSkins;
    /// <summary>
    /// Decides which built skins enter availableCharacterSkins, so it must be filled before the
    /// skin fetch completes.
    /// </summary>
    public List<int> availableCharacterSkinsIDs;

    /// <summary>
    /// These are sprite pools searched by substring of a character or skin name; the first match in
    /// list order is returned.
    /// </summary>
    public List<Sprite> characterPurchaseBaseSprites;
    public List<Sprite> characterPurchaseSkinSprites;
    public List<Sprite> characterSelectSprites;
    public List<Sprite> characterSelectedSprites;
    public List<Sprite> characterEquippedSprites;

    // The hub asks the server for the catalogue when it loads; skins after characters.
    void Start()
    {
        StartCoroutine(Server.Instance.GetAllCharacters(dbCharacters =>
        {
            BuildCharacterObjects(dbCharacters);
            StartCoroutine(Server.Instance.GetAllCharacterSkins(BuildCharacterSkinObjects));
        }));
    }

    /// <summary>
    /// Appends to characters and availableCharacters without clearing them, so each call adds to
    /// what earlier calls built.
    /// </summary>
    public void BuildCharacterObjects(List<Character> dbCharacters)
    {
        databaseCharacters = dbCharacters;
        foreach (Character dbCharacter in dbCharacters)
        {
            // The suffix is added before the prefab lookups, so a character named "Rex" is matched
            // against assets whose names contain "Rex_default"; the suffixed name stays on the
            // record.
            dbCharacter.Name += "_default";
            CharacterObject chObj = ScriptableObject.CreateInstance<CharacterObject>();
            chObj.character = dbCharacter;
            chObj.charPrefab = GetPrefabByName(chObj.character.Name);
            chObj.charPreviewPrefab = GetPreviewPrefabByName(chObj.character.Name);
            characters.Add(chObj);
            // The character is listed as available only when its CharacterID appears in
            // availableCharactersIDs.
            if (availableCharactersIDs.Any(a => a == chObj.character.CharacterID))
            {
                availableCharacters.Add(chObj);
            }
        }
    }

    /// <summary>
    /// Each skin gets its prefabs and a shop sprite by name. When no skin-specific shop sprite
    /// matches, the base character's select sprite is used instead.
    /// </summary>
    public void BuildCharacterSkinObjects(List<CharacterSkin> dbSkins)
    {
        foreach (CharacterSkin dbSkin in dbSkins)
        {
            CharacterSkinObject skinObj = ScriptableObject.CreateInstance<CharacterSkinObject>();
            skinObj.character = dbSkin;
            skinObj.charPrefab = GetPrefabByName(skinObj.character.Name);
            skinObj.charPreviewPrefab = GetPreviewPrefabByName(skinObj.character.Name);
            skinObj.storeSprite = GetShopSkinSpriteByName(skinObj.character.Name);

            if (skinObj.storeSprite == null)
            {
                //gets the sprite of the base character
                string charName = skinObj.character.Name;
                // The base name is the text before the last underscore, so "Rex_red" gives "Rex".
                // A name without an underscore makes LastIndexOf return -1, and then Substring
                // throws.
                int underscorePos = charName.LastIndexOf("_", StringComparison.Ordinal);
                string baseCharName = charName.Substring(0, underscorePos);
                skinObj.storeSprite = GetSelectNotActiveOrSelectedSprite(baseCharName);
            }
            characterSkins.Add(skinObj);
            if (availableCharacterSkinsIDs.Any(a => a == skinObj.character.CharacterSkinID))
            {
                availableCharacterSkins.Add(skinObj);
            }
        }
    }

    /// <summary>
    /// Every name lookup in this class follows the same rule: the first element whose name contains
    /// the text is returned, and null if none does.
    /// </summary>
    public GameObject GetPrefabByName(string prefabName)
    {
        foreach(GameObject prefab in characterPrefabs)
        {
            if (prefab.name.Contains(prefabName))
            {
                return prefab;
            }
        }
        return null;
    }

    public GameObject GetPreviewPrefabByName(string prefabName)
    {
        foreach (GameObject previewPrefab in characterPreviewPrefabs)
        {
            if (previewPrefab.name.Contains(prefabName))
            {
                return previewPrefab;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches every built character, not only the available ones, and returns null when nothing
    /// matches, including before the fetch returns.
    /// </summary>
    public CharacterObject GetCharacterByID(int id)
    {
        foreach(CharacterObject character in characters)
        {
            if (character.character.CharacterID == id)
            {
                return character;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches every built skin by CharacterSkinID; the preview controller relies on this to find
    /// the preview prefab.
    /// </summary>
    public CharacterSkinObject GetCharacterSkinByID(int id)
    {
        foreach(CharacterSkinObject skin in characterSkins)
        {
            if (skin.character.CharacterSkinID == id)
            {
                return skin;
            }
        }
        return null;
    }

    public Sprite GetShopSpriteByName(string characterName)
    {
        foreach (Sprite cSprite in characterPurchaseBaseSprites)
        {
            if (cSprite.name.Contains(characterName))
            {
                return cSprite;
            }
        }
        return null;
    }

    public Sprite GetShopSkinSpriteByName(string characterName)
    {
        foreach (Sprite cSprite in characterPurchaseSkinSprites)
        {
            if (cSprite.name.Contains(characterName))
            {
                return cSprite;
            }
        }
        return null;
    }

    /// <summary>
    /// This is also the store sprite fallback used by BuildCharacterSkinObjects.
    /// </summary>
    public Sprite GetSelectNotActiveOrSelectedSprite(string characterName)
    {
        foreach (Sprite cSprite in characterSelectSprites)
        {
            if (cSprite.name.Contains(characterName))
            {
                return cSprite;
            }
        }
        return null;
    }

    public Sprite GetSelectedSprite(string characterName)
    {
        foreach (Sprite cSprite in characterSelectedSprites)
        {
            if (cSprite.name.Contains(characterName))
            {
                return cSprite;
            }
        }
        return null;
    }

    public Sprite GetEquippedSprite(string characterName)
    {
        foreach (Sprite cSprite in characterEquippedSprites)
        {
            if (cSprite.name.Contains(characterName))
            {
                return cSprite;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans every built skin, keeps the ones belonging to this character whose skin ID is among
    /// the player's owned skins, and returns a new list that is empty when none match.
    /// </summary>
    public List<CharacterSkinObject> GetOwnedSkinObjectsFromCharID(int id)
    {
        List<CharacterSkinObject> returnedSkins = new List<CharacterSkinObject>();
        PlayerInformation pInfo = Singleton<PlayerInformation>.Instance;

        foreach (CharacterSkinObject skin in characterSkins)
        {
            if (skin.character.CharacterID == id)
            {
                if (pInfo.characters.PCharactersSkins.Any(a => a.CharacterSkin.CharacterSkinID == skin.character.CharacterSkinID))
                {
                    returnedSkins.Add(skin);
                }
            }
        }
        return returnedSkins;
    }

    /// <summary>
    /// Unlike the owned variant, this draws from availableCharacterSkins and ignores ownership.
    /// </summary>
    public List<CharacterSkinObject> GetAllSkinObjectsFromCharID(int id)
    {
        return availableCharacterSkins.Where(a => a.character.CharacterID == id).ToList();
    }

    /// <summary>
    /// Ownership is decided only by a CharacterID match in the player's owned characters.
    /// </summary>
    public bool DoesPlayerOwnCharacter(CharacterObject cObj)
    {
        PlayerInformation pInfo = Singleton<PlayerInformation>.Instance;
        if (pInfo.characters.PCharacters.Any(a => a.Character.CharacterID == cObj.character.CharacterID)) { return true; }
        return false;
    }

    public bool DoesPlayerOwnCharacterByID(int charID)
    {
        PlayerInformation pInfo = Singleton<PlayerInformation>.Instance;
        if (pInfo.characters.PCharacters.Any(a => a.Character.CharacterID == charID)) { return true; }
        return false;
    }

    /// <summary>
    /// Returns true when any skin the player owns has this CharacterSkinID.
    /// </summary>
    public bool DoesPlayerOwnSkinByID(int skinID)
    {
        if (Singleton<PlayerInformation>.Instance.characters.PCharactersSkins.Any(a => a.CharacterSkin.CharacterSkinID == skinID)) { return true; }
        return false;
    }
}
