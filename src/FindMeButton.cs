/*
 * Sends a "find me" click to the leaderboard on screen: the overall one if it is active in the
 * hierarchy, otherwise the single one.
 */
using UnityEngine;

public class FindMeButton : MonoBehaviour
{
    public OverallLeaderboardController overallController;
    public SingleLeaderboardController singleController;

    public void FindMeClick()
    {
        if (!overallController.gameObject.activeInHierarchy)
        {
            singleController.UpdatePlayer();
        }
        else
        {
            overallController.UpdatePlayer();
        }
    }
}
