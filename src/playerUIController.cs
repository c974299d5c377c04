/*
 * Each frame, lays out the gears amount and buy-more elements from their parents' left edges and
 * writes the player's Gears into the amount text.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;

public class playerUIController : MonoBehaviour
{
    public GameObject gearsPicture;
    public GameObject amountObj;
    public GameObject buyMoreObj;

    public float spacing = 20f;

    public void Update()
    {
        // The inset is the gears width minus a tenth of the amount width, plus spacing: with
        // widths 100 and 200 and spacing 20, that is 100 - 20 + 20 = 100; each element keeps its
        // own width.
        amountObj.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left,
            gearsPicture.GetComponent<RectTransform>().rect.width - amountObj.GetComponent<RectTransform>().rect.width / 10 + spacing,
            amountObj.GetComponent<RectTransform>().rect.width);

        buyMoreObj.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left,
            amountObj.GetComponent<RectTransform>().rect.width + spacing,
            buyMoreObj.GetComponent<RectTransform>().rect.width);

        if (Singleton<PlayerInformation>.Instance.player != null)
        {
            amountObj.GetComponent<TextMeshProUGUI>().text = Singleton<PlayerInformation>.Instance.player.Gears.ToString("N0");
        }
    }
}
