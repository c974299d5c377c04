/*
 * Rebuilds the character shop as child buttons whenever it is enabled or UpdateList is called,
 * clearing old children first. Characters the player does not own are listed first, the first one
 * getting the shared selection frame and the preview; if every character is owned, the equipped
 * one takes that lead slot. Owned characters follow with an ownedLabel copy. SelectCharacter moves
 * the one frame between buttons, and UpdatePreview gives this controller to the buy button so a
 * purchase can call UpdateList.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterShopController : MonoBehaviour
{
    public CharacterPreviewController previewController;
    public CharacterBuyButtonController buyButton;
    public GameObject characterPrefab;
    public GameObject currentCharacterFrame;
    public GameObject selectedCharacterFrame;
    public GameObject ownedLabel;

    public void OnEnable()
    {
        UpdateList();
    }

    public void UpdateList()
    {
        DeleteCharacters();
        PopulateCharacters();
    }

    private void PopulateCharacters()
    {
        // Copy of the catalog; owned characters are removed from it, leaving only those still for
        // sale.
        List<CharacterObject> tempChars = new List<CharacterObject>(MoreMountains.Tools.Singleton<CharactersController>.Instance.characters);
        List<CharacterObject> tempPlayerChars = new List<CharacterObject>();

        foreach(PlayersCharacter pChar in MoreMountains.Tools.Singleton<MoreMountains.InfiniteRunnerEngine.PlayerInformation>.Instance.characters.PCharacters)
        {
            CharacterObject pCharObj = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetCharacterByID(pChar.Character.CharacterID);
            // Only characters still in the copy move to the owned list, so an ID seen twice is
            // added once.
            if (tempChars.Remove(pCharObj))
            {
                tempPlayerChars.Add(pCharObj);
            }
        }

        bool foundCurrentChar = false;

        foreach(CharacterObject tChar in tempChars)
        {
            GameObject go = Instantiate(characterPrefab);
            // Assigning parent keeps the world transform, so scale and rotation are reset to local
            // values right after.
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = characterPrefab.transform.localRotation;
            go.GetComponent<CharacterPurchaseButton>().SetupCharacterSelectButton(tChar);
            // The frame and preview go to the first unowned character only.
            if (!foundCurrentChar)
            {
                currentCharacterFrame = Instantiate(selectedCharacterFrame);
                currentCharacterFrame.transform.SetParent(go.transform);
                currentCharacterFrame.transform.localScale = selectedCharacterFrame.transform.localScale;
                currentCharacterFrame.transform.localRotation = selectedCharacterFrame.transform.localRotation;
                currentCharacterFrame.transform.localPosition = Vector3.zero;
                UpdatePreview(tChar);
                foundCurrentChar = true;
            }
        }

        // Reached only when no character was for sale; the equipped character (CurrentCharacterID)
        // is then shown first, framed and labelled owned.
        if (!foundCurrentChar)
        {
            GameObject go = Instantiate(characterPrefab);
            CharacterObject cobj = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetCharacterByID(MoreMountains.Tools.Singleton<MoreMountains.InfiniteRunnerEngine.PlayerInformation>.Instance.characters.CurrentCharacterID);
            go.GetComponent<CharacterPurchaseButton>().SetupCharacterSelectButton(cobj);
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = characterPrefab.transform.localRotation;

            GameObject own = Instantiate(ownedLabel);
            own.transform.SetParent(go.transform);
            own.transform.localScale = Vector3.one;
            own.transform.localRotation = go.transform.localRotation;

            currentCharacterFrame = Instantiate(selectedCharacterFrame);
            currentCharacterFrame.transform.SetParent(go.transform);
            currentCharacterFrame.transform.localScale = selectedCharacterFrame.transform.localScale;
            currentCharacterFrame.transform.localRotation = selectedCharacterFrame.transform.localRotation;
            currentCharacterFrame.transform.localPosition = Vector3.zero;
            UpdatePreview(cobj);
            // Removed so the loop below does not add the equipped character again.
            tempPlayerChars.Remove(cobj);
            foundCurrentChar = true;
        }

        foreach (CharacterObject tChar in tempPlayerChars)
        {
            GameObject go = Instantiate(characterPrefab);
            
            go.GetComponent<CharacterPurchaseButton>().SetupCharacterSelectButton(tChar);
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = characterPrefab.transform.localRotation;

            GameObject own = Instantiate(ownedLabel);
            own.transform.SetParent(go.transform);
            own.transform.localScale = Vector3.one;
            own.transform.localRotation = go.transform.localRotation;
        }

    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old buttons are still children while
    /// new ones are added.
    /// </summary>
    private void DeleteCharacters()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Expects a CharacterPurchaseButton object and a frame from PopulateCharacters; the frame is
    /// reparented and centred rather than recreated.
    /// </summary>
    public void SelectCharacter(GameObject selectedObj)
    {
        CharacterObject charObject = selectedObj.GetComponent<CharacterPurchaseButton>().characterObject;
        UpdatePreview(charObject);
        currentCharacterFrame.transform.SetParent(selectedObj.transform);
        currentCharacterFrame.transform.localScale = selectedCharacterFrame.transform.localScale;
        currentCharacterFrame.transform.localRotation = selectedCharacterFrame.transform.localRotation;
        currentCharacterFrame.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The buy button reads ownership itself to show OWNED or a price.
    /// </summary>
    public void UpdatePreview(CharacterObject characterObject)
    {
        previewController.UpdateCharacterPreview(characterObject.character.CharacterID);
        buyButton.SetupCharacterSelectButton(characterObject, this);
    }

}
