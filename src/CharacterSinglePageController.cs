/*
 * Fills a character detail page with the character's name, description, price or owned state, a
 * preview model and a row of skin buttons. SetupPage destroys the previous preview and skin
 * buttons before creating new ones, so the same page can be set up again for another character.
 * Each skin button gets the shared buy button, name and cost labels, preview slot and this
 * controller, so selecting a skin can change what the page shows. The buy button is rewired to
 * open a purchase popup for the base skin. SpawnPurchasePopup loads the popup prefab from
 * Resources and hands this controller to it.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using TMPro;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSinglePageController : MonoBehaviour
{
    public TextMeshProUGUI characterName;
    public TextMeshProUGUI characterDescription;
    public TextMeshProUGUI skinName;
    public Transform previewSlot;
    public TextMeshProUGUI costText;
    public Transform skinContentContainer;
    public GameObject skinButtonPrefab;
    public Button buyButton;

    public void SetupPage(CharacterObject characterObject)
    {
        characterName.text = characterObject.character.DisplayName;
        characterDescription.text = characterObject.character.Description;

        // Ownership decides both the cost label and whether the buy button can be pressed.
        if (!Singleton<CharactersController>.Instance.DoesPlayerOwnCharacter(characterObject))
        {
            // "N0" adds group separators and drops decimals, so a cost of 12500 shows as "12,500"
            // under an English culture.
            costText.text = characterObject.character.Cost.ToString("N0");
            buyButton.interactable = true;
        }
        else
        {
            costText.text = "Owned";
            buyButton.interactable = false;
        }

        
        
        // Destroy takes effect at the end of the frame, so the old preview is still a child while
        // the new one is added.
        foreach (Transform child in previewSlot)
        {
            Destroy(child.gameObject);
        }

        GameObject previewObject = Instantiate(characterObject.charPreviewPrefab);
        previewObject.transform.SetParent(previewSlot);
        previewObject.transform.localPosition = Vector3.zero;
        previewObject.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        // The list is copied so that removing the base skin below leaves the controller's own
        // collection unchanged. It must hold at least one skin, because index 0 is read without a
        // check.
        List<CharacterSkinObject> charSkins = new List<CharacterSkinObject>(Singleton<CharactersController>.Instance.GetAllSkinObjectsFromCharID(characterObject.character.CharacterID));

        skinName.text = '\"' + charSkins[0].character.DisplayName + '\"';

        foreach (Transform child in skinContentContainer)
        {
            Destroy(child.gameObject);
        }
        GameObject newSkinButton = Instantiate(skinButtonPrefab);
        // The first skin returned is treated as the base skin. It gets its own button, and the buy
        // button purchases it.
        CharacterSkinObject baseSkin = charSkins[0];
        newSkinButton.GetComponent<SkinButtonController>().SetupButton(charSkins[0], buyButton, skinName, costText, previewSlot, this);
        newSkinButton.transform.SetParent(skinContentContainer);
        newSkinButton.transform.localScale = Vector3.one;

        // Skin buttons stay disabled until the character itself is owned.
        if (!Singleton<CharactersController>.Instance.DoesPlayerOwnCharacter(characterObject))
        {
            newSkinButton.GetComponent<Button>().interactable = false;
        }

        // Clearing the listeners first stops handlers from earlier SetupPage calls from stacking
        // up, which would open several popups on one click.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(() => {
            SpawnPurchasePopup(baseSkin);
        });

        // Remove drops only the first matching entry, so the base skin does not get a second
        // button in the loop.
        charSkins.Remove(baseSkin);
        
        foreach (CharacterSkinObject charSkin in charSkins)
        {
            GameObject skinButton = Instantiate(skinButtonPrefab);
            skinButton.GetComponent<SkinButtonController>().SetupButton(charSkin, buyButton, skinName, costText, previewSlot, this);
            skinButton.transform.SetParent(skinContentContainer);
            skinButton.transform.localScale = Vector3.one;

            if (!Singleton<CharactersController>.Instance.DoesPlayerOwnCharacter(characterObject))
            {
                skinButton.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// isSkin defaults to false, which is how the buy button calls it for the base character.
    /// </summary>
    public void SpawnPurchasePopup(CharacterSkinObject skinObj, bool isSkin = false)
    {
        GameObject purchasePopup = Instantiate(Resources.Load<GameObject>("CharacterPurchasePopup"));
        // The popup is attached five levels up the hierarchy, so it depends on how deep this page
        // is nested.
        purchasePopup.transform.SetParent(transform.parent.parent.parent.parent.parent);
        purchasePopup.transform.localScale = Vector3.one;
      
        // Zero offsets make the popup's edges sit on its anchors, so it fills its parent when
        // those anchors stretch.
        purchasePopup.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        purchasePopup.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        purchasePopup.GetComponent<CharacterPurchasePopupController>().SetupPopup(skinObj, isSkin, this);
    }

}
