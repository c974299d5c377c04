/*
 * Fills a leaderboard list with entries fetched from the server, showing either the overall top 20
 * or a window of players around the current player. Each update first destroys the existing child
 * entries. It then starts a server coroutine whose callback deserializes a player list and a
 * matching icon-ID list and creates one entry prefab per player under this object. Enabling the
 * object always shows the top 20, and UpdateTop20 and UpdatePlayer switch between the two views.
 * In the player view the current player's entry is stored in targetLocation and the scroll content
 * is moved to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;

using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;


public class OverallLeaderboardController : MonoBehaviour
{
    public GameObject entryPrefab;

    public RectTransform contentPanel;
    public ScrollRect scrollRect;

    /// <summary>
    /// Set to the current player's entry by PopulatePlayer and read by SnapTo.
    /// </summary>
    public RectTransform targetLocation;

    public void OnEnable()
    {
        UpdateTop20();
    }

    public void UpdateTop20()
    {
        DeleteEntries();
        PopulateTop20();
    }

    public void UpdatePlayer()
    {
        DeleteEntries();
        PopulatePlayer();
    }

    void PopulateTop20()
    {
        var dict = new Dictionary<string, object>();
        dict["id"] = PlayerInformation.Instance.player.PlayerID;

        StartCoroutine(Server.Instance.GetOverallTop20(dict, (returnDict) =>
        {
            // topIcons is indexed with the same i as topPlayers, so the server must return both
            // lists in the same order, with at least as many icons as players.
            var topPlayers = JsonConvert.DeserializeObject<List<Player>>(returnDict["totalLeaderboardTop20"].ToString());
            var topIcons = JsonConvert.DeserializeObject<List<int>>(returnDict["totalTop20PIcons"].ToString());

            for (int i = 0; i < topPlayers.Count; i++)
            {
                var entry = Instantiate(entryPrefab);
                // Rank is i + 1, so the first returned player shows as 1. "N0" adds group
                // separators and no decimals, so 12345 becomes "12,345" under an English culture.
                entry.GetComponent<LeaderboardEntry>().SetupLeaderboardEntry(i + 1, topPlayers[i].Level.ToString("N0"), topPlayers[i].UserName,
                    topPlayers[i].TotalScore.ToString("N0"), topIcons[i]);

                // SetParent keeps world scale by default, so local scale is reset to one
                // afterwards.
                entry.transform.SetParent(transform);
                entry.transform.localScale = Vector3.one;
                entry.transform.localRotation = entryPrefab.transform.localRotation;
            }
        }));
    }

    void PopulatePlayer()
    {
        var dict = new Dictionary<string, object>();
        dict["id"] = PlayerInformation.Instance.player.PlayerID;

        StartCoroutine(Server.Instance.GetOverallPlayer(dict, (returnDict) =>
        {
            var currPlayer = PlayerInformation.Instance.player;

            var topPlayers = JsonConvert.DeserializeObject<List<Player>>(returnDict["totalLeaderboardPlayers"].ToString());
            var topIcons = JsonConvert.DeserializeObject<List<int>>(returnDict["totalLeaderboardPIcons"].ToString());
            var totalIndex = JsonConvert.DeserializeObject<int>(returnDict["totalLeaderboardIndex"].ToString());

            int currPlayerPos = topPlayers.FindIndex(a => a.PlayerID == currPlayer.PlayerID);

            for (int i = 0; i < topPlayers.Count; i++)
            {
                var entry = Instantiate(entryPrefab);
                // The player's own rank is totalIndex + 1, and neighbours are offset from it. With
                // totalIndex 41 and the player at list index 2, i = 0 shows 40 and i = 2 shows 42.
                entry.GetComponent<LeaderboardEntry>().SetupLeaderboardEntry(totalIndex - (currPlayerPos - i) + 1, topPlayers[i].Level.ToString("N0"),
                    topPlayers[i].UserName, topPlayers[i].TotalScore.ToString("N0"), topIcons[i]);

                entry.transform.parent = transform;
                entry.transform.localScale = Vector3.one;
                entry.transform.localRotation = entryPrefab.transform.localRotation;

                if (i == currPlayerPos)
                {
                    targetLocation = entry.GetComponent<RectTransform>();
                }
            }

            // Snapping happens only when the player is at list index 2 or later.
            if (currPlayerPos > 1)
            {
                SnapTo();
            }
        }));
    }

    void SnapTo()
    {
        // Forces a layout pass so the new entries have positions before they are read.
        Canvas.ForceUpdateCanvases();

        // Sets the content's y to the vertical distance between the content and the target in
        // scroll-view space, minus half the viewport height.
        contentPanel.anchoredPosition = new Vector2(0,
                ((Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position)
                - (Vector2)scrollRect.transform.InverseTransformPoint(targetLocation.position)).y - scrollRect.viewport.rect.height / 2);
    }

    void DeleteEntries()
    {
        // Destroy takes effect at the end of the frame, so the old entries stay children until
        // then.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
