/*
 * Fills one weapon page from a bullet object and opens a purchase popup for it. SetupPage can be
 * called repeatedly on the same page, so it rebinds the buy button each time.
 */
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSinglePageController : MonoBehaviour
{
    public TextMeshProUGUI prefixText;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI infoText;
    public Image weaponImage;
    public TextMeshProUGUI costText;
    public Button buyButton;
    public BulletPreviewController preview;

    public void SetupPage(PlayerBulletObject weaponObject)
    {
        prefixText.text = weaponObject.bullet.Prefix;
        nameText.text = weaponObject.bullet.DisplayName;
        titleText.text = weaponObject.bullet.TitleText;
        infoText.text = weaponObject.bullet.InfoText;
        weaponImage.sprite = Singleton<PlayerBulletsController>.Instance.GetSelectSpriteByName(weaponObject.bullet.BulletString);
        preview.ChangeBulletsByID(weaponObject.bullet.PlayerBulletID);
        if (Singleton<PlayerBulletsController>.Instance.DoesPlayerOwnBullet(weaponObject))
        {
            costText.text = "Owned";
            buyButton.interactable = false;
        }
        else
        {
            // N0 gives no decimals but adds group separators, so 12500 becomes "12,500" under an
            // English culture.
            costText.text = weaponObject.bullet.Cost.ToString("N0");
            buyButton.interactable = true;
        }
        // Removing old listeners keeps the button from also opening popups for weapons previously
        // shown on this page.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(() => { SpawnPurchasePopup(weaponObject); });
    }

    void SpawnPurchasePopup(PlayerBulletObject pObj)
    {
        GameObject spawnedObj = Instantiate(Resources.Load<GameObject>("BulletPurchasePopup"));
        spawnedObj.transform.SetParent(GameObject.Find("GameUI").transform);
        spawnedObj.transform.localScale = Vector3.one;
        // Zero offsets make the popup's rect match its anchors within the GameUI parent.
        spawnedObj.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        spawnedObj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

        // Passing this lets the popup reach back to the page. The catalog's back-button script is
        // deactivated afterwards.
        spawnedObj.GetComponent<BulletPurchasePopupController>().SetupPopup(pObj, this);
        FindObjectOfType<CatalogController>().gameObject.GetComponentInChildren<AndroidBackButtonScript>().Deactivate();
    }
}
