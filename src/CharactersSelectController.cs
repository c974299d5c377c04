/*
 * Builds the character selection list on enable: one CharacterSelectButton per catalog character,
 * owned ones usable, the equipped one given its equipped sprite and previewed with its owned
 * skins, and the rest blacked out and disabled. SelectCharacter moves the highlight between
 * buttons without touching the equipped one, and OnEquipButton changes the equipped character
 * locally, sends it to the server and stores the ID the server returns. currentSelected and
 * currentEquipped track the two highlighted buttons across calls.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CharactersSelectController : MonoBehaviour
{
    public CharacterPreviewController previewController;
    public CharacterSelectPreviewController selectPreviewController;
    public GameObject characterPrefab;
    public GameObject currentCharacterFrame;
    public GameObject selectedCharacterFrame;
    public GameObject lockedPrefab;
    public Button equipButton;

    /// <summary>
    /// Button last clicked; compares equal to null before any click.
    /// </summary>
    private GameObject currentSelected;
    /// <summary>
    /// Set while populating to the equipped character's button; OnEquipButton needs it non-null.
    /// </summary>
    public GameObject currentEquipped;

    public void OnEnable()
    {
        DeleteCharacters();
        PopulateCharacters();
    }

    private void PopulateCharacters()
    {
        List<CharacterObject> tempChars = new List<CharacterObject>(Singleton<CharactersController>.Instance.characters);
        
        foreach (CharacterObject tChar in tempChars)
        {
            GameObject go = Instantiate(characterPrefab);
            // found marks an owned character, foundCurrentChar the equipped one; either keeps the
            // button usable.
            bool found = false;
            bool foundCurrentChar = false;
            go.GetComponent<CharacterSelectButton>().SetupCharacterSelectButton(tChar);
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = characterPrefab.transform.localRotation;

            // Linear scan of owned characters; found stays true once any entry matches.
            foreach(PlayersCharacter pChar in PlayerInformation.Instance.characters.PCharacters)
            {
                if(pChar.Character.CharacterID == tChar.character.CharacterID)
                {
                    found = true;
                }
            }

            if (tChar.character.CharacterID == PlayerInformation.Instance.characters.CurrentCharacterID)
            {
                go.GetComponent<CharacterSelectButton>().ChangeToEquippedSprite();
                currentEquipped = go;
                foundCurrentChar = true;
                // The equipped character's owned skins seed the preview when the list opens.
                List<CharacterSkinObject> cSkins = Singleton<CharactersController>.Instance.GetOwnedSkinObjectsFromCharID(tChar.character.CharacterID);
                selectPreviewController.SetupPreview(cSkins, tChar.character.CharacterID, go.GetComponent<CharacterSelectButton>());
            }
            // Neither owned nor equipped: tinted black and disabled, which the button's
            // ResetSprite undoes.
            if (!found && !foundCurrentChar)
            {
                go.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
                go.GetComponent<Button>().interactable = false;
            }
        }
    }

    private void DeleteCharacters()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void SelectCharacter(GameObject selectedObj)
    {
        // The previous choice falls back to its normal sprite unless it is the equipped one, which
        // keeps its equipped sprite.
        if(currentSelected != null)
        {
            CharacterSelectButton prevChar = currentSelected.GetComponent<CharacterSelectButton>();
            if (prevChar.characterObject.character.CharacterID != PlayerInformation.Instance.characters.CurrentCharacterID)
            {
                prevChar.ResetSprite();
            }
        }
        CharacterSelectButton selectedButton = selectedObj.GetComponent<CharacterSelectButton>();
        if(selectedButton.characterObject.character.CharacterID != PlayerInformation.Instance.characters.CurrentCharacterID)
        {
            selectedButton.ChangeToSelectedSprite();
        }
        currentSelected = selectedButton.gameObject;

        List<CharacterSkinObject> cSkins = Singleton<CharactersController>.Instance.GetOwnedSkinObjectsFromCharID(selectedButton.characterObject.character.CharacterID);
        selectPreviewController.SetupPreview(cSkins, selectedButton.characterObject.character.CharacterID, selectedButton);

    }

    private void OnEquipButton(CharacterSelectButton characterSelectButton)
    {
        // CurrentCharacterID is set and LevelManager told before the request is sent, without
        // waiting for a reply.
        PlayerInformation.Instance.characters.CurrentCharacterID = characterSelectButton.characterObject.character.CharacterID;
        Singleton<LevelManager>.Instance.ChangeCharacter();
        currentEquipped.GetComponent<CharacterSelectButton>().ResetSprite();
        characterSelectButton.ChangeToEquippedSprite();
        currentEquipped = characterSelectButton.gameObject;

        Dictionary<string, dynamic> data = new Dictionary<string, dynamic>();
        data["player"] = PlayerInformation.Instance.player;
        data["id"] = characterSelectButton.characterObject.character.CharacterID;
        StartCoroutine(Singleton<Server>.Instance.UpdatePlayerCharacter(data, delegate (int returnCharacter) {
        
            // Whatever ID the server returns overwrites the local choice; the button sprites are
            // not changed again here.
            PlayerInformation.Instance.characters.CurrentCharacterID = returnCharacter;

        }));


        
    }

}
