using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SetupCoinPurchase : MonoBehaviour
{
    public CoinPurchaseItem coinItem;
    public Image coinSprite;
    public TextMeshProUGUI coinText;

    // Start is called before the first frame update
    void Start()
    {
        // The item is read once, in Start; later changes to coinItem are not shown.
        coinSprite.sprite = coinItem.coinImage;
        coinText.text = coinItem.price;
    }
}
