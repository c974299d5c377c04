/*
 * Shows the player's gear count on each enable. If the object has a Button, its click is rewired
 * to open the gears vault menu.
 */
using UnityEngine;
using TMPro;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

public class GearDisplayController : MonoBehaviour
{
    public TextMeshProUGUI gearsText;
    Button shopButton;

    void OnEnable()
    {
        gearsText.text = PlayerInformation.Instance.player.Gears.ToString("N0");
        shopButton = GetComponent<Button>();
        if (shopButton != null)
        {
            // Clearing listeners first keeps repeated enables from stacking duplicate handlers.
            shopButton.onClick.RemoveAllListeners();
            shopButton.onClick.AddListener(() =>
            {
                // Under a parent whose name contains "Leaderboard", that parent is passed to the
                // vault menu; elsewhere null is passed.
                if (transform.parent.name.Contains("Leaderboard"))
                {
                    FindObjectOfType<LoadUI>().SpawnGearsVaultMenu(transform.parent.gameObject, null);
                }
                else
                {
                    FindObjectOfType<LoadUI>().SpawnGearsVaultMenu(null, null);
                }
            });
        }
    }
}
