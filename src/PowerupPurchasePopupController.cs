/*
 * Asks the player to confirm a paid powerup upgrade, or tells them how many gears they lack, then
 * sends the upgrade to the server. SetupPowerupPurchasePopup picks the mode and wires the okay
 * button to UpgradePowerup for the given id. The server's reply replaces the cached player and
 * powerups and refreshes the linked powerup popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;

public class PowerupPurchasePopupController : MonoBehaviour
{
    public TextMeshProUGUI popupText;
    public Button okayButton;
    public Button shopButton;
    public PowerupPopupController popupController;

    public void SetupPowerupPurchasePopup(int powerupID, int cost) {
        if (cost > PlayerInformation.Instance.player.Gears) {
            // "N0" formats the shortfall with group separators and no decimals, e.g. cost 1500
            // with 200 gears reads 1,300 in an English culture.
            popupText.text = "YOU ARE " + (cost - PlayerInformation.Instance.player.Gears).ToString("N0") + " GEARS SHORT. VISIT THE GEARS SHOP TO BUY MORE!";
            shopButton.gameObject.SetActive(true);
            okayButton.gameObject.SetActive(false);
        } else {
            shopButton.gameObject.SetActive(false);
            okayButton.gameObject.SetActive(true);
            // Clearing old listeners keeps one click from also upgrading powerups this popup was
            // set up for earlier.
            okayButton.onClick.RemoveAllListeners();
            okayButton.onClick.AddListener(() => UpgradePowerup(powerupID));
            okayButton.interactable = true;
            // An id matching no case leaves the previous text in place.
            switch(powerupID) {
                case (int)Powerups.Shield:
                    popupText.text = "ARE YOU SURE YOU WANT TO UPGRADE YOUR SHIELD?";
                    break;
                case (int)Powerups.Magnet:
                    popupText.text = "ARE YOU SURE YOU WANT TO UPGRADE YOUR MAGNET?";
                    break;
                case (int)Powerups.Dash:
                    popupText.text = "ARE YOU SURE YOU WANT TO UPGRADE YOUR GUN?";
                    break;
                case (int)Powerups.Boost:
                    popupText.text = "ARE YOU SURE YOU WANT TO UPGRADE YOUR BOOST?";
                    break;
            }
        }
        gameObject.SetActive(true);
    }

    public void UpgradePowerup(int powerupID) {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body["playerID"] = PlayerInformation.Instance.player.PlayerID;
        body["player"] = PlayerInformation.Instance.player;
        body["id"] = powerupID;
        // The button stays disabled until the reply arrives; after a null reply nothing here
        // re-enables it, only the next setup call does.
        okayButton.interactable = false;
        StartCoroutine(Server.Instance.UpgradePowerups(body, (Dictionary<string, object> returnDict) => {
            if (returnDict == null) {
                return;
            }
            // Both values arrive as JSON text inside the reply and are deserialized into new
            // objects that replace the cached ones.
            PlayerInformation.Instance.player = JsonConvert.DeserializeObject<Player>(returnDict["player"].ToString());
            PlayerInformation.Instance.powerups = JsonConvert.DeserializeObject<PlayerPowerups>(returnDict["playerPowerups"].ToString());
            popupController.SetupPopup(powerupID);
            gameObject.SetActive(false);
        }));

    }

    public void ShopButtonOnClick() {
        LoadUI loadUI = FindObjectOfType<LoadUI>();
        loadUI.SpawnGearsVaultMenu(GameObject.Find("PowerupsMenu(Clone)"), null);
    }

    public void DestroyThisPopup() {
        gameObject.SetActive(false);
    }
}
