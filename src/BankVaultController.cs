/*
 * Loads the purchase popup prefab from Resources, fills it for the given product, and parents it
 * under the GameUI object.
 */
using UnityEngine;

public class BankVaultController : MonoBehaviour
{
    public void CreatePopup (string productID) {
        GameObject popup = Instantiate(Resources.Load<GameObject>("BankVaultPurchasePopup"));
        popup.GetComponent<BankVaultPopupController>().SetupPopup(productID);
        popup.transform.SetParent(GameObject.Find("GameUI").transform);
        popup.transform.localScale = Vector3.one;
        // Zero offsets on both corners stretch the popup to fill its parent's anchors.
        popup.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        popup.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
    }
}
