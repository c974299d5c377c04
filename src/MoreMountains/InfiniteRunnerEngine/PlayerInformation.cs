/*
 * Holds the logged-in player and the data sections LoginController fills, and sends purchases and
 * settings changes to the server. Purchase and UpdateSettings each post a dictionary holding the
 * player ID and the player, then update local state in the server callback. Purchase also swaps
 * the store popup for a thank-you popup. AddCoins changes only the in-memory player, and GameEnd
 * forwards the run's results to the game-over screen.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using Newtonsoft.Json;
using MoreMountains.InfiniteRunnerEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PlayerInformation : Singleton<PlayerInformation>
    {
        public PlayersCharacters characters;
        public PlayersBullets bullets;
        public PlayersIcons icons;
        public PlayerQuests quests;
        public PlayerSettings settings;
        public PlayerPowerups powerups;
        public PlayerAchievements achievements;

        public Player player;

        public bool restartNoMenu = false;

        public CharacterObject charObject;

        public Sprite[] ALLCHARACTERSPRITES;

        public List<string> OWNEDWEAPONS = new List<string>();

        void Start()
        {
        }

        /// <summary>
        /// Only the in-memory Gears total changes here; no request is sent.
        /// </summary>
        public void AddCoins(long amount)
        {
            player.Gears += amount;
        }

        /// <summary>
        /// productName is used only for the thank-you text; popupToDelete is destroyed once the
        /// server replies.
        /// </summary>
        public void Purchase(string transactionid, string receipt, string productid, string productName, GameObject popupToDelete)
        {
            Dictionary<string, object> purchaseObject = new Dictionary<string, object>();
            purchaseObject.Add("PlayerID", player.PlayerID);
            purchaseObject.Add("player", player);
            purchaseObject.Add("TransactionID", transactionid);
            purchaseObject.Add("Receipt", receipt);
            purchaseObject.Add("ProductID", productid);
            StartCoroutine(Singleton<Server>.Instance.Purchase(purchaseObject, (returnPlayer) =>
            {

                // The returned player replaces the local one wholesale, so local values such as
                // Gears take whatever the server returned.
                player = returnPlayer;
                Destroy(popupToDelete);
                GameObject thankYouPopup = Instantiate(Resources.Load<GameObject>("ThankYouPopup"));
                thankYouPopup.GetComponent<ThankYouPopupController>().SetupThankYouGearShop(productName);
                // The popup is parented under the object named "GameUI", and its scale and offsets
                // are then reset so that its edges sit on its anchors inside that parent.
                thankYouPopup.transform.SetParent(GameObject.Find("GameUI").transform);
                thankYouPopup.transform.localScale = Vector3.one;
                thankYouPopup.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                thankYouPopup.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            }));
        }

        public void GameEnd(long gears, long points, int enemiesKilled, long distanceTravelled)
        {
            // The screen call takes points before gears, the reverse of this method's parameter
            // order.
            Singleton<GUIManager>.Instance.SetGameOverScreen(true, points, gears, enemiesKilled, distanceTravelled);
        }

        public void UpdateSettings()
        {
            Dictionary<string, object> settingsObject = new Dictionary<string, object>();
            settingsObject.Add("playerID", player.PlayerID);
            settingsObject.Add("player", player);
            settingsObject.Add("playerSettings", settings);


            StartCoroutine(Singleton<Server>.Instance.UpdateSettings(settingsObject, (returnPlayer) =>
            {
                // A null reply keeps the current local settings.
                if(returnPlayer == null)
                {
                    return;
                }

                settings = JsonConvert.DeserializeObject<PlayerSettings>(returnPlayer["settings"].ToString());
            }));
        }

        /// <summary>
        /// Maps Rare, Epic and Legendary to their own HTML colour strings, and every other rarity
        /// takes the default string; the out parameter receives the parsed colour.
        /// </summary>
        public Color GetRarityColor(PlayerCosmetics.Rarity rarity)
        {
            Color myRarityColor = new Color();
            switch(rarity)
            {
                case PlayerCosmetics.Rarity.Rare:
                    ColorUtility.TryParseHtmlString("#4ff939", out myRarityColor);
                    break;
                case PlayerCosmetics.Rarity.Epic:
                    ColorUtility.TryParseHtmlString("#00e9ff", out myRarityColor);
                    break;
                case PlayerCosmetics.Rarity.Legendary:
                    ColorUtility.TryParseHtmlString("#db43f9", out myRarityColor);
                    break;
                default:
                    ColorUtility.TryParseHtmlString("#d3d3d3", out myRarityColor);
                    break;
            }
            return myRarityColor;
        }
    }
}
