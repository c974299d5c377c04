/*
 * Leaderboard list filled from the server with either the top 20 or the players around the current
 * player. Each Update method destroys every child entry, then starts a server request; entries are
 * built only in the response callback, as children of this object, from two parallel lists of
 * players and icons. In the player view the list scrolls to the player's own entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class SingleLeaderboardController : MonoBehaviour
{
    public GameObject entryPrefab;
	public RectTransform contentPanel;
	public ScrollRect scrollRect;
	public RectTransform targetLocation;

	public void OnEnable()
    {
        UpdateTop20();

    }

    public void UpdateTop20()
    {
        // Destroy takes effect at the end of the frame; new entries are added only once the server
        // answers.
        DeleteEntries();
        PopulateTop20();
    }

    public void UpdatePlayer()
    {
        DeleteEntries();
        PopulatePlayer();
    }

    private void PopulateTop20()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["id"] = Singleton<PlayerInformation>.Instance.player.PlayerID;


        StartCoroutine(Singleton<Server>.Instance.GetSingleTop20(dict, (Dictionary<string, object> returnDict) => {

            List<Player> topPlayers = JsonConvert.DeserializeObject<List<Player>>(returnDict["singleLeaderboardTop20"].ToString());
            // Icons are read by the same index as players, so the two lists must be the same
            // length.
            List<int> playerIcons = JsonConvert.DeserializeObject<List<int>>(returnDict["singleTop20PIcons"].ToString());


            for (int i=0;i<topPlayers.Count;i++) {

                GameObject entry = Instantiate(entryPrefab);
                entry.GetComponent<LeaderboardEntry>().SetupLeaderboardEntry(i + 1, topPlayers[i].Level.ToString("N0"), topPlayers[i].UserName, topPlayers[i].HighestScore.ToString("N0"), playerIcons[i]);
                entry.transform.parent = this.transform;
                entry.transform.localScale = Vector3.one;
                entry.transform.localRotation = entryPrefab.transform.localRotation;

            }

        }));


    }

    private void PopulatePlayer()
    {

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["id"] = Singleton<PlayerInformation>.Instance.player.PlayerID;


        StartCoroutine(Singleton<Server>.Instance.GetSinglePlayer(dict, (Dictionary<string, object> returnDict) => {

            Player currPlayer = Singleton<PlayerInformation>.Instance.player;
            List<Player> allPlayers = JsonConvert.DeserializeObject<List<Player>>(returnDict["singleLeaderboardPlayers"].ToString());
           List<int> playerIcons = JsonConvert.DeserializeObject<List<int>>(returnDict["singleLeaderboardPIcons"].ToString());

            // Ranks are offset from the player's overall index: with playerIndex 41 and the player
            // at list position 3, entry 0 shows 41 - 3 + 1 = 39 and the player shows 42. If the
            // player is absent, FindIndex gives -1 and no snap follows.
            int playerIndex = JsonConvert.DeserializeObject<int>(returnDict["singleLeaderboardIndex"].ToString());
            int playerRankIndex = allPlayers.FindIndex(a => a.PlayerID == currPlayer.PlayerID);

            for (int i=0;i<allPlayers.Count;i++) {

                GameObject entry = Instantiate(entryPrefab);
                entry.GetComponent<LeaderboardEntry>().SetupLeaderboardEntry(
                    (playerIndex - (playerRankIndex - i) + 1),
                    allPlayers[i].Level.ToString("N0"),
                    allPlayers[i].UserName,
                    allPlayers[i].HighestScore.ToString("N0"),
                    playerIcons[i]);
                entry.transform.SetParent(this.transform);
                entry.transform.localScale = Vector3.one;
                entry.transform.localRotation = entryPrefab.transform.localRotation;

                if (i == playerRankIndex) {
                    targetLocation = entry.GetComponent<RectTransform>();
                }
            }

            // Snapping happens only when the player is third or lower in the returned list.
            if (playerRankIndex > 1) {
                
                SnapTo();
                
            }

        }));

    }

	private void SnapTo()
	{
		// The layout is rebuilt first so entry positions are current before measuring.
		Canvas.ForceUpdateCanvases();
		// Sets the content's y to the target's distance from the content pivot, measured in the
		// scroll view's space, minus half the viewport height.
		contentPanel.anchoredPosition =
            new Vector2(
                0,
            ((Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position)
             - (Vector2)scrollRect.transform.InverseTransformPoint(targetLocation.position)).y
            - scrollRect.viewport.rect.height / 2);
	}

    private void DeleteEntries()
    {

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

}
