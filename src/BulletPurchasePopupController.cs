/*
 * Runs the popup for buying a bullet with gears. Setup shows the cost and either wires the yes
 * button or, when the player has too few gears, swaps it for a button that opens the gears vault.
 * A purchase sends the player and bullet ID to the server and replaces the local player and bullet
 * data with the reply. It then refreshes the weapon page and shows a thank-you popup before
 * closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BulletPurchasePopupController : MonoBehaviour
{
    public Button yesButton, shopButton;

    public TextMeshProUGUI purchaseText, amountText;

    private PlayerBulletObject bulletObj;

    public void SetupPopup(PlayerBulletObject bullet, WeaponSinglePageController singlePageRef) {
        bulletObj = bullet;
        purchaseText.text = "WOULD YOU LIKE TO PURCHASE " + bullet.bullet.DisplayName.ToUpper() + "?";
        amountText.text = bullet.bullet.Cost.ToString("N0");

        // The shortfall is cost minus gears; for example, a cost of 1,500 with 400 gears reads
        // "1,100 GEARS SHORT".
        if (MoreMountains.InfiniteRunnerEngine.PlayerInformation.Instance.player.Gears < bullet.bullet.Cost) {
            purchaseText.text = "YOU ARE " + (bullet.bullet.Cost - MoreMountains.InfiniteRunnerEngine.PlayerInformation.Instance.player.Gears).ToString("N0") + " GEARS SHORT. VISIT THE GEARS VAULT TO GET MORE GEARS!";

            yesButton.gameObject.SetActive(false);
            shopButton.gameObject.SetActive(true);
        } else {
            // Listeners are cleared so that repeated setups still add only one purchase per click.
            yesButton.onClick.RemoveAllListeners();
            yesButton.onClick.AddListener(() => PurchaseBulletButton(singlePageRef));
        }
    }

    public void ShopButtonOnClick() {
        LoadUI loadUI = FindObjectOfType<LoadUI>();
        loadUI.SpawnGearsVaultMenu(GameObject.Find("ShopMenu(Clone)"), gameObject);
    }

    private void PurchaseBulletButton(WeaponSinglePageController singlePageRef) {

            Dictionary<string, object> json = new Dictionary<string, object>();
            json.Add("player", MoreMountains.InfiniteRunnerEngine.PlayerInformation.Instance.player);
            json.Add("id", bulletObj.bullet.PlayerBulletID);

            StartCoroutine(MoreMountains.Tools.Singleton<Server>.Instance.PurchaseBullets(json, (Dictionary<string, object> returnBullets) => {

          
            // A null reply leaves the popup open and the local data unchanged.
            if (returnBullets == null)
            {
                return;
            }

            //SUCCESS
            MoreMountains.InfiniteRunnerEngine.PlayerInformation.Instance.player = Newtonsoft.Json.JsonConvert.DeserializeObject<Player>(returnBullets["player"].ToString());
            MoreMountains.InfiniteRunnerEngine.PlayerInformation.Instance.bullets = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayersBullets>(returnBullets["bullets"].ToString());

            // The page is refreshed with the bullet object looked up again by ID, after the player
            // and bullet data have been replaced.
            singlePageRef.SetupPage(PlayerBulletsController.Instance.GetBulletObjectByID(bulletObj.bullet.PlayerBulletID));
          
                GameObject popup = Instantiate(Resources.Load<GameObject>("ThankYouPopup"));
                popup.GetComponent<ThankYouPopupController>().SetupThankYouGearShop(bulletObj.bullet.DisplayName);
                popup.transform.SetParent(GameObject.Find("GameUI").transform);
                popup.transform.localScale = Vector3.one;
                popup.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                popup.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
          
                Destroy(gameObject);
         }
        )
        );
    }

    public void DestroyThisObj() {
        // Calls Activate on the catalog's back-button script before closing, so Escape can trigger
        // the catalog's button again.
        FindObjectOfType<CatalogController>().gameObject.GetComponentInChildren<AndroidBackButtonScript>().Activate();
        Destroy(gameObject);
    }
}
