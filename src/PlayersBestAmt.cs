/*
 * On enable, writes "Best: " and the player's highest score into the TextMeshProUGUI on this
 * object, skipping this while no player is loaded.
 */
using UnityEngine;
using TMPro;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class PlayersBestAmt : MonoBehaviour
{
    void OnEnable()
    {
        if (PlayerInformation.Instance.player != null)
        {
            GetComponent<TextMeshProUGUI>().text = "Best: " + PlayerInformation.Instance.player.HighestScore.ToString();
        }
    }
}
