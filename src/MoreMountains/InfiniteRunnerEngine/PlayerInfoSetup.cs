/*
 * Shows the player's name once on Awake and refreshes the coin text every frame from the player's
 * Gears; both steps are skipped when no PlayerInformation instance exists.
 */
using UnityEngine;
using TMPro;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PlayerInfoSetup : MonoBehaviour
    {
        public GameObject playerName;
        public GameObject playerCoins;

        private void Awake()
        {
            if (Singleton<PlayerInformation>.Instance != null)
            {
                playerName.GetComponent<TextMeshProUGUI>().SetText(Singleton<PlayerInformation>.Instance.player.UserName);
            }
        }

        /// <summary>
        /// Reading Gears every frame lets changes such as AddCoins show up without an explicit
        /// refresh call.
        /// </summary>
        private void Update()
        {
                if (Singleton<PlayerInformation>.Instance != null)
                {
                    playerCoins.GetComponent<TextMeshProUGUI>().SetText(Singleton<PlayerInformation>.Instance.player.Gears.ToString());
                }
        }
    }
}
