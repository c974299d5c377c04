/*
 * Fills one leaderboard row from already formatted strings, looks up the icon by its ID and tints
 * the rank of the top three.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MoreMountains.Tools;

public class LeaderboardEntry : MonoBehaviour
{
    public Image playerIcon;
    public TextMeshProUGUI playerRank;
    public TextMeshProUGUI playerLevel;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI playerScore;

    public void SetupLeaderboardEntry(int rank, string level, string name, string score, int iconID)
    {
        playerIcon.sprite = Singleton<PlayerIconsController>.Instance.GetSpriteByID(iconID);
        playerLevel.text = "Level " + level;
        playerName.text = name;
        playerScore.text = score;
        // Rank 7 shows as "7.".
        playerRank.text = rank + ".";
        // Ranks 1, 2 and 3 get yellow, light grey and orange-brown. The white branch also
        // overwrites any colour left from an earlier setup of the same row.
        if (rank == 1) // 1st Place
        {
            playerRank.color = new Color32(255, 235, 38, 255);
        }else if (rank == 2) // 2nd Place
        {
            playerRank.color = new Color32(240, 240, 240, 255);
        }else if (rank == 3) // 3rd Place
        {
            playerRank.color = new Color32(226, 161, 92, 255);
        }else{
            playerRank.color = new Color32(255, 255, 255, 255);
        }
    }
}
