/*
 * Fills a reusable upgrade popup for one of four powerups, using the player's current level and
 * the powerup's cost table, then shows it. SetupPopup reads the powerup definition from
 * PowerupsController and the player's owned entry from PlayerInformation. It picks texts and a
 * price for the current and next level and rebinds the upgrade button. A click on that button goes
 * through OnUpgradeClick to the purchase popup, which receives the powerup ID and the price; this
 * class charges nothing and changes no level itself. Each call overwrites what the previous call
 * displayed, so one instance can be reopened for any powerup.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class PowerupPopupController : MonoBehaviour
{
    /// <summary>
    /// Shows the price of the next level with "N0" formatting (for example 12500 becomes 12,500
    /// under an English culture), or "MAXED" at level 5.
    /// </summary>
    public TextMeshProUGUI upgradeCostText;
    /// <summary>
    /// Holds the current level's description, taken from the chosen powerup's text list.
    /// </summary>
    public TextMeshProUGUI currentLevelText;
    /// <summary>
    /// Holds the next level's description, or a fixed maxed-out message at level 5.
    /// </summary>
    public TextMeshProUGUI nextLevelText;
    /// <summary>
    /// Set to fixed labels "Level 1" to "Level 4", or "Level MAX" at level 5.
    /// </summary>
    public TextMeshProUGUI currentLevelNumText;
    /// <summary>
    /// Left empty at level 5, since there is no next level.
    /// </summary>
    public TextMeshProUGUI nextLevelNumText;
    /// <summary>
    /// Indexed by powerup: 0 Shield, 1 Magnet, 2 Dash, 3 Boost, so at least four sprites are
    /// needed.
    /// </summary>
    public List<Sprite> namePlateSprites;
    /// <summary>
    /// Each level-text list is indexed by level minus one and needs five entries, for levels 1 to
    /// 5. A literal backslash-n typed into an entry becomes a line break when shown.
    /// </summary>
    public List<string> shieldLevelTexts;
    public List<string> magnetLevelTexts;
    /// <summary>
    /// Used for the Dash powerup.
    /// </summary>
    public List<string> gunLevelTexts;
    public List<string> boostLevelTexts;
    /// <summary>
    /// Its runtime listener is replaced on each SetupPopup call for levels 1 to 4. At level 5 it is
    /// only made non-interactable.
    /// </summary>
    public Button upgradeButton;
    public Image namePlate;

    /// <summary>
    /// Receives the powerup ID and the price when the upgrade button is clicked.
    /// </summary>
    public PowerupPurchasePopupController purchasePopup;

    /// <summary>
    /// powerupID must be one of the four Powerups values handled below. For any other ID no branch
    /// runs, so the popup opens showing whatever the previous call left in its texts, sprite and
    /// button.
    /// </summary>
    public void SetupPopup(int powerupID)
    {
        // This definition supplies the LevelNCost prices. The player's entry read below supplies
        // only the current level.
        var powerupObj = Singleton<PowerupsController>.Instance.GetPowerupObjectByID(powerupID);
        // The player's inventory; each entry links a Powerup definition to the level the player
        // owns.
        var powerups = Singleton<PlayerInformation>.Instance.powerups;
        // The four cases differ only in their level-text list and name plate index. The
        // level-to-price mapping is the same for all of them.
        switch (powerupID)
        {
            case (int)Powerups.Shield:
                // Finds the player's owned entry for this powerup by ID, and its level picks the
                // branch. A level outside 1 to 5 matches no case and leaves the texts and button
                // as they were.
                var playerShield = powerups.Powerups.FirstOrDefault(a => a.Powerup.PowerupID == powerupID);
                switch (playerShield.Level)
                {
                    case 1:
                        // For level n the price shown and forwarded is Level(n+1)Cost, so level 1
                        // uses Level2Cost. With a Level2Cost of 1500, the text reads 1,500 and a
                        // click forwards 1500.
                        upgradeCostText.text = powerupObj.powerup.Level2Cost.ToString("N0");
                        // Entry n-1 describes the current level and entry n the next one, so level
                        // 1 reads entries 0 and 1.
                        currentLevelText.text = shieldLevelTexts[0].Replace("\\n", "\n");
                        nextLevelText.text = shieldLevelTexts[1].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 1";
                        nextLevelNumText.text = "Level 2";
                        // Clears the listener left by an earlier opening of this popup. Without
                        // this, a click would also run the old handler and open the purchase popup
                        // for a previously shown powerup or price. Listeners set in the Inspector
                        // are not removed by this call.
                        upgradeButton.onClick.RemoveAllListeners();
                        // The lambda reads powerupObj.powerup.Level2Cost when the button is
                        // clicked, not now, so it forwards whatever that field holds at click
                        // time.
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level2Cost));
                        // Re-enabled here because an earlier opening at level 5 may have disabled
                        // the button.
                        upgradeButton.interactable = true;
                        break;
                    case 2:
                        // Level 2 moves the same pattern one step on: Level3Cost, and text entries
                        // 1 and 2.
                        upgradeCostText.text = powerupObj.powerup.Level3Cost.ToString("N0");
                        currentLevelText.text = shieldLevelTexts[1].Replace("\\n", "\n");
                        nextLevelText.text = shieldLevelTexts[2].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 2";
                        nextLevelNumText.text = "Level 3";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level3Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 3:
                        upgradeCostText.text = powerupObj.powerup.Level4Cost.ToString("N0");
                        currentLevelText.text = shieldLevelTexts[2].Replace("\\n", "\n");
                        nextLevelText.text = shieldLevelTexts[3].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 3";
                        nextLevelNumText.text = "Level 4";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level4Cost));
                        upgradeButton.interactable = true;
                        break;
                    // Level 4 is the last level that can be upgraded. Its next level is labelled
                    // MAX and priced at Level5Cost.
                    case 4:
                        upgradeCostText.text = powerupObj.powerup.Level5Cost.ToString("N0");
                        currentLevelText.text = shieldLevelTexts[3].Replace("\\n", "\n");
                        nextLevelText.text = shieldLevelTexts[4].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 4";
                        nextLevelNumText.text = "Level MAX";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level5Cost));
                        upgradeButton.interactable = true;
                        break;
                    // At the top level no price or next description exists. The button is disabled
                    // instead of having its listener cleared.
                    case 5:
                        upgradeCostText.text = "MAXED";
                        currentLevelText.text = shieldLevelTexts[4].Replace("\\n", "\n");
                        // A fixed message replaces a list entry here, so the lists need no sixth
                        // entry.
                        nextLevelText.text = "YOU HAVE MAXED OUT THIS POWERUP";
                        currentLevelNumText.text = "Level MAX";
                        nextLevelNumText.text = string.Empty;
                        upgradeButton.interactable = false;
                        break;
                }
                // Set after the level switch, so the name plate changes even when the level
                // matched no case.
                namePlate.sprite = namePlateSprites[0];
                break;
            // Same steps as the Shield branch, using magnetLevelTexts and name plate sprite 1.
            case (int)Powerups.Magnet:
                var playerMagnet = powerups.Powerups.FirstOrDefault(a => a.Powerup.PowerupID == powerupID);
                switch (playerMagnet.Level)
                {
                    case 1:
                        upgradeCostText.text = powerupObj.powerup.Level2Cost.ToString("N0");
                        currentLevelText.text = magnetLevelTexts[0].Replace("\\n", "\n");
                        nextLevelText.text = magnetLevelTexts[1].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 1";
                        nextLevelNumText.text = "Level 2";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level2Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 2:
                        upgradeCostText.text = powerupObj.powerup.Level3Cost.ToString("N0");
                        currentLevelText.text = magnetLevelTexts[1].Replace("\\n", "\n");
                        nextLevelText.text = magnetLevelTexts[2].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 2";
                        nextLevelNumText.text = "Level 3";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level3Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 3:
                        upgradeCostText.text = powerupObj.powerup.Level4Cost.ToString("N0");
                        currentLevelText.text = magnetLevelTexts[2].Replace("\\n", "\n");
                        nextLevelText.text = magnetLevelTexts[3].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 3";
                        nextLevelNumText.text = "Level 4";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level4Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 4:
                        upgradeCostText.text = powerupObj.powerup.Level5Cost.ToString("N0");
                        currentLevelText.text = magnetLevelTexts[3].Replace("\\n", "\n");
                        nextLevelText.text = magnetLevelTexts[4].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 4";
                        nextLevelNumText.text = "Level MAX";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level5Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 5:
                        upgradeCostText.text = "MAXED";
                        currentLevelText.text = magnetLevelTexts[4].Replace("\\n", "\n");
                        nextLevelText.text = "YOU HAVE MAXED OUT THIS POWERUP";
                        currentLevelNumText.text = "Level MAX";
                        nextLevelNumText.text = string.Empty;
                        upgradeButton.interactable = false;
                        break;
                }
                namePlate.sprite = namePlateSprites[1];
                break;
            // Dash uses gunLevelTexts and name plate sprite 2.
            case (int)Powerups.Dash:
                var playerGun = powerups.Powerups.FirstOrDefault(a => a.Powerup.PowerupID == powerupID);
                switch (playerGun.Level)
                {
                    case 1:
                        upgradeCostText.text = powerupObj.powerup.Level2Cost.ToString("N0");
                        currentLevelText.text = gunLevelTexts[0].Replace("\\n", "\n");
                        nextLevelText.text = gunLevelTexts[1].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 1";
                        nextLevelNumText.text = "Level 2";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level2Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 2:
                        upgradeCostText.text = powerupObj.powerup.Level3Cost.ToString("N0");
                        currentLevelText.text = gunLevelTexts[1].Replace("\\n", "\n");
                        nextLevelText.text = gunLevelTexts[2].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 2";
                        nextLevelNumText.text = "Level 3";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level3Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 3:
                        upgradeCostText.text = powerupObj.powerup.Level4Cost.ToString("N0");
                        currentLevelText.text = gunLevelTexts[2].Replace("\\n", "\n");
                        nextLevelText.text = gunLevelTexts[3].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 3";
                        nextLevelNumText.text = "Level 4";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level4Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 4:
                        upgradeCostText.text = powerupObj.powerup.Level5Cost.ToString("N0");
                        currentLevelText.text = gunLevelTexts[3].Replace("\\n", "\n");
                        nextLevelText.text = gunLevelTexts[4].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 4";
                        nextLevelNumText.text = "Level MAX";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level5Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 5:
                        upgradeCostText.text = "MAXED";
                        currentLevelText.text = gunLevelTexts[4].Replace("\\n", "\n");
                        nextLevelText.text = "YOU HAVE MAXED OUT THIS POWERUP";
                        currentLevelNumText.text = "Level MAX";
                        nextLevelNumText.text = string.Empty;
                        upgradeButton.interactable = false;
                        break;
                }
                namePlate.sprite = namePlateSprites[2];
                break;
            // Boost uses boostLevelTexts and name plate sprite 3.
            case (int)Powerups.Boost:
                var playerBoost = powerups.Powerups.FirstOrDefault(a => a.Powerup.PowerupID == powerupID);
                switch (playerBoost.Level)
                {
                    case 1:
                        upgradeCostText.text = powerupObj.powerup.Level2Cost.ToString("N0");
                        currentLevelText.text = boostLevelTexts[0].Replace("\\n", "\n");
                        nextLevelText.text = boostLevelTexts[1].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 1";
                        nextLevelNumText.text = "Level 2";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level2Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 2:
                        upgradeCostText.text = powerupObj.powerup.Level3Cost.ToString("N0");
                        currentLevelText.text = boostLevelTexts[1].Replace("\\n", "\n");
                        nextLevelText.text = boostLevelTexts[2].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 2";
                        nextLevelNumText.text = "Level 3";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level3Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 3:
                        upgradeCostText.text = powerupObj.powerup.Level4Cost.ToString("N0");
                        currentLevelText.text = boostLevelTexts[2].Replace("\\n", "\n");
                        nextLevelText.text = boostLevelTexts[3].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 3";
                        nextLevelNumText.text = "Level 4";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level4Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 4:
                        upgradeCostText.text = powerupObj.powerup.Level5Cost.ToString("N0");
                        currentLevelText.text = boostLevelTexts[3].Replace("\\n", "\n");
                        nextLevelText.text = boostLevelTexts[4].Replace("\\n", "\n");
                        currentLevelNumText.text = "Level 4";
                        nextLevelNumText.text = "Level MAX";
                        upgradeButton.onClick.RemoveAllListeners();
                        upgradeButton.onClick.AddListener(() => OnUpgradeClick(powerupID, powerupObj.powerup.Level5Cost));
                        upgradeButton.interactable = true;
                        break;
                    case 5:
                        upgradeCostText.text = "MAXED";
                        currentLevelText.text = boostLevelTexts[4].Replace("\\n", "\n");
                        nextLevelText.text = "YOU HAVE MAXED OUT THIS POWERUP";
                        currentLevelNumText.text = "Level MAX";
                        nextLevelNumText.text = string.Empty;
                        upgradeButton.interactable = false;
                        break;
                }
                namePlate.sprite = namePlateSprites[3];
                break;
        }
        // The popup is shown only after its texts, sprite and button have been set; this call is
        // what opens it.
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reached only through the listener bound in SetupPopup. levelupCost is the price of the next
    /// level, not the total spent so far.
    /// </summary>
    public void OnUpgradeClick(int powerupID, int levelupCost)
    {
        purchasePopup.SetupPowerupPurchasePopup(powerupID, levelupCost);
    }
}
