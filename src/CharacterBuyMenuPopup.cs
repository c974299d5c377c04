/*
 * Shows a confirm dialog for buying one character or bullet with gears. Setup compares the
 * player's gears with the cost and either wires the purchase button or shows the shortfall and
 * disables it; cancel destroys the popup. A purchase sends the player and item ID to the server in
 * a coroutine; on a non-null reply the returned player and ownership data replace those in
 * PlayerInformation, the owning shop rebuilds its list and the popup is destroyed.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

public class CharacterBuyMenuPopup : MonoBehaviour
{

    public TextMeshProUGUI purchaseText;
    public Button purchaseButton;
    public Button cancelButton;

    private CharacterObject currentChar;
    private PlayerBulletObject currentBullet;

    private CharacterShopController charShop;
    private BulletsShopController bulShop;

    public void SetupBuyMenuPopup(CharacterObject characterObject, CharacterShopController shop)
    {
        
        // Gears equal to the cost count as affordable.
        if (PlayerInformation.Instance.player.Gears >= characterObject.character.Cost)
        {
            purchaseText.text = "Would you like to purchase " + characterObject.character.DisplayName + " for " + characterObject.character.Cost + " gears?";
            purchaseButton.onClick.AddListener(PurchaseCharacter);
        }
        else
        {
            // Shortfall is cost minus gears, e.g. cost 1500 with 400 gears reads "You are 1,100
            // gears short" under an English culture.
            purchaseText.text = "You are " + (characterObject.character.Cost - PlayerInformation.Instance.player.Gears).ToString("N0") + " gears short from being able to purchase " + characterObject.character.DisplayName;
            purchaseButton.onClick.RemoveAllListeners();
            purchaseButton.enabled = false;
        }
        cancelButton.onClick.AddListener(DeletePopup);

        currentChar = characterObject;
        charShop = shop;
    }

    public void SetupBuyMenuPopup(PlayerBulletObject bulletObject, BulletsShopController shop)
    {

        if (PlayerInformation.Instance.player.Gears >= bulletObject.bullet.Cost)
        {
            purchaseText.text = "Would you like to purchase " + bulletObject.bullet.DisplayName + " for " + bulletObject.bullet.Cost + " gears?";
            purchaseButton.onClick.AddListener(PurchaseBullet);
        }
        else
        {
            purchaseText.text = "You are " + (bulletObject.bullet.Cost - PlayerInformation.Instance.player.Gears).ToString("N0")+ " gears short from being able to purchase " + bulletObject.bullet.DisplayName;
            purchaseButton.onClick.RemoveAllListeners();
            purchaseButton.enabled = false;
        }
        cancelButton.onClick.AddListener(DeletePopup);

        currentBullet = bulletObject;
        bulShop = shop;
    }

    public void PurchaseCharacter()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("player", PlayerInformation.Instance.player);
        data.Add("characterID", currentChar.character.CharacterID);
        // Both buttons are disabled while the request runs, so it is not sent twice and the popup
        // is not closed before the callback.
        purchaseButton.enabled = false;
        cancelButton.enabled = false;
        StartCoroutine(Singleton<Server>.Instance.PurchaseCharacter(data, delegate (Dictionary<string, dynamic> returnCosmetics) {
            // A null reply changes no stored data and leaves the popup open.
            if (returnCosmetics == null)
            {
                return;
            }

            // Reply entries are turned back into JSON text and parsed into the stored types,
            // replacing the player and owned-character data wholesale.
            PlayerInformation.Instance.player = JsonConvert.DeserializeObject<Player>(returnCosmetics["player"].ToString());
            PlayerInformation.Instance.characters = JsonConvert.DeserializeObject<PlayersCharacters>(returnCosmetics["characters"].ToString());
            Singleton<LevelManager>.Instance.ChangeCharacter();

            // Rebuilding the shop moves the bought character into the owned section.
            charShop.UpdateList();
            DestroyImmediate(gameObject);

        }));
    }

    public void PurchaseBullet()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("player", PlayerInformation.Instance.player);
        // The bullet request uses the key "id" where the character request uses "characterID".
        data.Add("id", currentBullet.bullet.PlayerBulletID);
        purchaseButton.enabled = false;
        cancelButton.enabled = false;
        StartCoroutine(Singleton<Server>.Instance.PurchaseBullets(data, delegate (Dictionary<string, dynamic> returnCosmetics) {
            if (returnCosmetics == null)
            {
                return;
            }

            PlayerInformation.Instance.player = JsonConvert.DeserializeObject<Player>(returnCosmetics["player"].ToString());
            PlayerInformation.Instance.bullets = JsonConvert.DeserializeObject<PlayersBullets>(returnCosmetics["bullets"].ToString());
            bulShop.UpdateList();
            DestroyImmediate(gameObject);

        }));
    }

    public void DeletePopup()
    {
        DestroyImmediate(gameObject);
    }
}
