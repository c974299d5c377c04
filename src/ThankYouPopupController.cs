/*
 * Popup that shows an uppercase thank-you line for a named gear-shop item; closing it destroys the
 * popup's whole object.
 */
using UnityEngine;
using TMPro;

public class ThankYouPopupController : MonoBehaviour
{
    public TextMeshProUGUI thankYouText;

    public void SetupThankYouGearShop(string itemName)
    {
        thankYouText.text = "THANK YOU FOR PURCHASING " + itemName.ToUpper() + "!";
    }

    public void ClosePopup()
    {
        Destroy(gameObject);
    }
}
