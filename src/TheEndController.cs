/*
 * End-of-run screen that reports the run's results to the server and animates the experience bar
 * from the old level and experience to the new ones. SetupTheEndScreen hides the contents, sends
 * the stats, and in the callback keeps the old values before replacing the shared player with the
 * server's copy, then fills the texts and starts TickExpBar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine.UI;

public class TheEndController : MonoBehaviour {

    public TextMeshProUGUI pointsText;
    public TextMeshProUGUI gearsText;
    public TextMeshProUGUI enemiesKilledText;
    public TextMeshProUGUI currLevelText;
    public TextMeshProUGUI toNextLevelText;

    public Image expBar;
    public Image levelFrame;
    public List<Sprite> levelupBarFrames;

    public int tickUpSeconds;
    public GameObject allStuff;

    private int curLevel;
    private long curExp;

    private int newLevel;
    private long newExp;

    private int nextLevelExp;
    private long totalExpGained;

    public void SetupTheEndScreen(long points, long gears, int enemiesKilled, long distanceTravelled) {
        allStuff.SetActive(false);

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["playerID"] = Singleton<PlayerInformation>.Instance.player.PlayerID;
        dict["player"] = Singleton<PlayerInformation>.Instance.player;
        dict["gears"] = gears;
        dict["score"] = points;
        dict["enemiesKilled"] = enemiesKilled;
        dict["distanceTravelled"] = distanceTravelled;

        // Activated before StartCoroutine, since a coroutine can't start on an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(Singleton<Server>.Instance.GameEnd(dict, (Dictionary<string, object> returnPlayer) => {

			// Read before the overwrite below; these are the animation's starting point.
			curLevel = Singleton<PlayerInformation>.Instance.player.Level;
            curExp = Singleton<PlayerInformation>.Instance.player.Experience;

            Singleton<PlayerInformation>.Instance.player = Newtonsoft.Json.JsonConvert.DeserializeObject<Player>(returnPlayer["player"].ToString());
            Singleton<PlayerInformation>.Instance.achievements = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerAchievements>(returnPlayer["achievements"].ToString());
            totalExpGained = Newtonsoft.Json.JsonConvert.DeserializeObject<long>(returnPlayer["experienceGained"].ToString());

			if (returnPlayer["levelUps"] != null)
			{
				
			}

			newLevel = Singleton<PlayerInformation>.Instance.player.Level;
			newExp = Singleton<PlayerInformation>.Instance.player.Experience;

			toNextLevelText.text = string.Empty;

			pointsText.text = points.ToString("N0");
			gearsText.text = gears.ToString("N0");
			enemiesKilledText.text = enemiesKilled.ToString("N0");
			// The badge shows the old level first; TickExpBar raises it each time the bar fills.
			UpdateLevelStar(curLevel);

            allStuff.SetActive(true);
			StartCoroutine(TickExpBar());

        }));

    }

    private IEnumerator TickExpBar() {
        // Step size is the total bar fraction to gain divided by tickUpSeconds × 20 steps of 0.05
        // seconds.
        float amountToTickUp = 0f;

        if (newLevel > curLevel)
        {

        	int levelUpRunSum = curLevel;

			nextLevelExp = Singleton<LevelUpController>.Instance.GetNextLevelUpExpByLevel(curLevel);
			//Set curr level up bar
			expBar.fillAmount = (float)curExp / nextLevelExp;
			//Set the amount to go up 
			amountToTickUp = ((float)(nextLevelExp - curExp) / nextLevelExp) / tickUpSeconds / 20;

			//For total change, we start at left over 1 because we already subtracted from first level
			levelUpRunSum++;

			// Example: level 3 at 50 of 100 to level 4 at 30 of 200, tickUpSeconds 2: 0.5 remains
			// in level 3 and the final level adds 0.15, so each of 40 steps adds 0.01625. Middle
			// levels add one full bar each; nextLevelExp ends with the final level's value.
			for (; levelUpRunSum <= newLevel; levelUpRunSum++) {

				nextLevelExp = Singleton<LevelUpController>.Instance.GetNextLevelUpExpByLevel(levelUpRunSum);

				if (levelUpRunSum == newLevel)
				{
					amountToTickUp += ((float)newExp / nextLevelExp / tickUpSeconds / 20);
				}
				else
				{
					amountToTickUp += 1f / tickUpSeconds / 20;
				}
			}

        }
        else {

            // Without a level-up, the steps cover only newExp minus curExp within one level.
            nextLevelExp = Singleton<LevelUpController>.Instance.GetNextLevelUpExpByLevel(curLevel);

            expBar.fillAmount = (float)curExp / nextLevelExp;
            amountToTickUp = ((float)(newExp - curExp) / nextLevelExp) / tickUpSeconds / 20;
        }

        currLevelText.text = curLevel.ToString("N0");

        float timer = 0f;
        int levelups = 0;
        // The 0.5 second pause at a full bar isn't counted by timer; with tickUpSeconds 0 the loop
        // is skipped.
        while (timer < tickUpSeconds)
        {
            yield return new WaitForSeconds(0.05f);
            expBar.fillAmount += amountToTickUp;

            if (expBar.fillAmount >= 1)
            {
                expBar.fillAmount = 1f;
                yield return new WaitForSeconds(0.5f);
                expBar.fillAmount = 0;

                levelups++;
				UpdateLevelStar(curLevel + levelups);
            }

            timer += 0.05f;
        }

        // Snaps to the exact final fraction, dropping any rounding from the summed steps.
        expBar.fillAmount = ((float)newExp / nextLevelExp);
        toNextLevelText.text = newExp.ToString("N0") + "/" + nextLevelExp.ToString("N0");

    }

	/// <summary>
	/// Levels 1–9, 10–19 and 20–29 pick frames 0, 1 and 2, so the list needs three sprites; other
	/// levels change only the text and keep the previous frame and colour.
	/// </summary>
	public void UpdateLevelStar(int level) {
		currLevelText.text = level.ToString("N0");
		if (level >= 1 && level < 10) {
			levelFrame.sprite = levelupBarFrames[0];
			currLevelText.color = new Color32(135, 86, 61, 255);
		} 
		else if (level >= 10 && level < 20) {
			levelFrame.sprite = levelupBarFrames[1];
			currLevelText.color = new Color32(74, 88, 96, 255);
		} 
		else if (level >= 20 && level < 30) {
			levelFrame.sprite = levelupBarFrames[2];
			currLevelText.color = new Color32(144, 106, 48, 255);
		}
	}

}
