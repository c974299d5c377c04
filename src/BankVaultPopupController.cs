/*
 * Fills a purchase confirmation popup from a store product fetched through GearShopScript and
 * formats the product's price. It wires the buy button to pass the product ID back to
 * GearShopScript for purchase. Lifetime 2x gears or experience products the player already owns
 * show as purchased, with the button disabled.
 */
using System.Globalization;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class BankVaultPopupController : MonoBehaviour
{
    public Button purchaseButton;

    public TextMeshProUGUI purchaseText, purchaseCost;

    public void SetupPopup(string productID) {
        Product product = FindObjectOfType<GearShopScript>().GetProductByID(productID);

        purchaseText.text = "WOULD YOU LIKE TO PURCHASE " + product.metadata.localizedTitle.ToUpper() + "?";

        // The price uses the currency format of the first specific culture whose region uses this
        // ISO code; if none matches, the code is put before the store's own price string.
        var culture = GetCultureInfoFromISOCurrencyCode(product.metadata.isoCurrencyCode);

        if (culture != null) {
            purchaseCost.text = product.metadata.localizedPrice.ToString("C", culture);
        } else {
            purchaseCost.text = product.metadata.isoCurrencyCode + " " + product.metadata.localizedPriceString;
        }

        if (productID.Contains("gears2x")) {
            if (MoreMountains.InfiniteRunnerEngine.PlayerInformation.Instance.player.GearsMultiplier) {
                purchaseCost.text = "PURCHASED";
                purchaseText.text = "THANK YOU FOR PURCHASING 2X GEARS FOR LIFE!";
                purchaseButton.interactable = false;
            }
        } else if (productID.Contains("exp2x")) {
            if (MoreMountains.InfiniteRunnerEngine.PlayerInformation.Instance.player.ExperienceMultiplier) {
                purchaseCost.text = "PURCHASED";
                purchaseText.text = "THANK YOU FOR PURCHASING 2X EXPERIENCE FOR LIFE!";
                purchaseButton.interactable = false;
            }
        }

        // Clearing listeners first keeps repeated SetupPopup calls from firing several purchases
        // per click.
        purchaseButton.onClick.RemoveAllListeners();
        purchaseButton.onClick.AddListener(() => SetupBuyButton(productID));
    }

    private void SetupBuyButton(string productID) {
        FindObjectOfType<GearShopScript>().PurchaseProduct(productID, gameObject);
    }

    /// <summary>
    /// Returns the first match in enumeration order, so for a code shared by many regions, such as
    /// EUR, the formatting follows whichever culture comes first.
    /// </summary>
    public static CultureInfo GetCultureInfoFromISOCurrencyCode(string code) {
        foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures)) {
            RegionInfo ri = new RegionInfo(ci.Name);
            if (ri.ISOCurrencySymbol == code) {
                return ci;
            }
        }
        return null;
    }

    public void ExitPopup() {
        Destroy(gameObject);
    }
}
