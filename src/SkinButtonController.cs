/*
 * Drives a skin button on a character page. SetupButton stores the page's buy button, name and
 * cost texts, preview slot and page, shows the skin's store sprite and adds the click listener.
 * Clicking the character's first skin rebuilds the page for the character itself; any other skin
 * replaces the preview, shows its quoted name and either its cost or Owned, and points the buy
 * button at a purchase popup for that skin.
 */
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skin button on a catalog character page; clicking it shows that skin on the page and points the
/// buy button at it.
/// </summary>
public class SkinButtonController : MonoBehaviour
{
    private CharacterSkinObject skinObject;
    private Button buyButton;
    private TextMeshProUGUI skinName;
    private TextMeshProUGUI costText;
    private Transform previewSlot;
    private CharacterSinglePageController page;

    public void SetupButton(CharacterSkinObject skin, Button buy, TextMeshProUGUI nameText, TextMeshProUGUI cost, Transform slot, CharacterSinglePageController pageRef)
    {
        skinObject = skin;
        buyButton = buy;
        skinName = nameText;
        costText = cost;
        previewSlot = slot;
        page = pageRef;
        GetComponent<Image>().sprite = skin.storeSprite;
        GetComponent<Button>().onClick.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        // The base skin is the character itself: the page shows the character again.
        if (Singleton<CharactersController>.Instance.GetAllSkinObjectsFromCharID(skinObject.character.CharacterID)[0] == skinObject)
        {
            page.SetupPage(Singleton<CharactersController>.Instance.GetCharacterByID(skinObject.character.CharacterID));
            return;
        }

        foreach (Transform child in previewSlot)
        {
            Destroy(child.gameObject);
        }
        GameObject previewObject = Instantiate(skinObject.charPreviewPrefab);
        previewObject.transform.SetParent(previewSlot);
        previewObject.transform.localPosition = Vector3.zero;
        previewObject.transform.localScale = new Vector3(0.9f, 0.9f, 1);

        skinName.text = '\"' + skinObject.character.DisplayName + '\"';
        bool owned = Singleton<CharactersController>.Instance.DoesPlayerOwnSkinByID(skinObject.character.CharacterSkinID);
        // N0 adds group separators and no decimals, so 12500 shows as 12,500 in an English
        // culture.
        costText.text = owned ? "Owned" : skinObject.character.Cost.ToString("N0");
        buyButton.interactable = !owned;
        // Earlier listeners are removed so the buy button opens the popup only for the last skin
        // clicked.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(() => page.SpawnPurchasePopup(skinObject, true));
    }
}
