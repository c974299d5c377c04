/*
 * Drives the single buy button beside a shop preview: each Setup call clears its click handlers,
 * then either shows OWNED and disables the button or shows the formatted cost and wires a click
 * that opens buyPopup. The item and shop stored here are passed to the popup, which uses the shop
 * to rebuild the list after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterBuyButtonController : MonoBehaviour
{

    public GameObject buyPopup;
    private CharacterObject currentChar;
    private PlayerBulletObject currentBullet;
    private CharacterShopController charShop;
    private BulletsShopController bulShop;

    private Button buyButton;

    public void Awake()
    {
        buyButton = GetComponent<Button>();
    }

    public void SetupCharacterSelectButton(CharacterObject charObj, CharacterShopController shop)
    {
        // Setup runs each time the preview changes, so old handlers are removed first or one click
        // would open several popups.
        buyButton.onClick.RemoveAllListeners();
        if (MoreMountains.Tools.Singleton<CharactersController>.Instance.DoesPlayerOwnCharacter(charObj))
        {
            GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "OWNED";
            currentChar = charObj;
            charShop = shop;
            buyButton.interactable = false;
        }
        else
        {
            // N0 adds group separators and no decimals, e.g. 2500 shows as 2,500 under an English
            // culture.
            GetComponentInChildren<TMPro.TextMeshProUGUI>().text = charObj.character.Cost.ToString("N0");
            currentChar = charObj;
            charShop = shop;
            buyButton.onClick.AddListener(OnClickCharacter);
            buyButton.interactable = true;
        }
    }

    public void SetupBulletSelectButton(PlayerBulletObject bulletObj, BulletsShopController shop)
    {
        buyButton.onClick.RemoveAllListeners();
        if (MoreMountains.Tools.Singleton<PlayerBulletsController>.Instance.DoesPlayerOwnBullet(bulletObj))
        {
            GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "OWNED";
            currentBullet = bulletObj;
            bulShop = shop;
            buyButton.interactable = false;
        }
        else
        {
            GetComponentInChildren<TMPro.TextMeshProUGUI>().text = bulletObj.bullet.Cost.ToString("N0");
            currentBullet = bulletObj;
            bulShop = shop;
            buyButton.onClick.AddListener(OnClickBullet);
            buyButton.interactable = true;
        }
    }

    private void OnClickCharacter()
    {
        GameObject go = Instantiate(buyPopup);
        // The popup is parented two levels above this button and centred there at unit scale.
        go.transform.SetParent(transform.parent.parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.GetComponent<CharacterBuyMenuPopup>().SetupBuyMenuPopup(currentChar, charShop);
    }

    private void OnClickBullet()
    {
        GameObject go = Instantiate(buyPopup);
        go.transform.SetParent(transform.parent.parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.GetComponent<CharacterBuyMenuPopup>().SetupBuyMenuPopup(currentBullet, bulShop);
    }

}
