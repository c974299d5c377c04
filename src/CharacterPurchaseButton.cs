/*
 * A shop button holding one CharacterObject: setup stores it and shows its shop sprite by name,
 * and a click hands this GameObject to the CharacterShopController found on or above it, which
 * reads characterObject back to move the frame and preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPurchaseButton : MonoBehaviour
{
    private CharacterShopController shopController;
    private Button button;
    public CharacterObject characterObject;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        shopController= transform.GetComponentInParent<CharacterShopController>();
        button.onClick.AddListener(OnButtonClick);
    }

    public void SetupCharacterSelectButton(CharacterObject charObj)
    {
        characterObject = charObj;
        GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetShopSpriteByName(charObj.character.Name);
    }

    private void OnButtonClick()
    {
        shopController.SelectCharacter(gameObject);
    }
}
