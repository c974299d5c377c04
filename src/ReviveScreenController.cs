/*
 * Offers a revive after a run ends. SetupReviveScreen keeps the run's points, gears, kills and
 * distance, shows the screen and starts a countdown; if the countdown runs out, the stored values
 * are passed to the end screen. A revive comes either from a rewarded video or from spending
 * GearsCost gears through the server. Each path stops the countdown first, then RevivePlayer
 * returns the game to BeforeGameStart, hides the game-over screen and resets the level at
 * LevelManager's death speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class ReviveScreenController : MonoBehaviour
{
    public Image iconImage;
    public Image timerImage;

    public TheEndController endGameScreen;

    public GameEndController endGameController;

    public Button reviveButton;

    public int GearsCost;

    /// <summary>
    /// Held only so ChangeScreens can pass the run's results on to the end screen.
    /// </summary>
    long curPoints, curGears;
    int curKilled;
    long curDist;

    public void SetupReviveScreen(long points, long gears, int enemiesKilled, long distanceTravelled)
    {
        iconImage.sprite = PlayerIconsController.Instance.GetSpriteByID(PlayerInformation.Instance.icons.CurrentIconID);
        
        curPoints = points;
        curGears = gears;
        curKilled = enemiesKilled;
        curDist = distanceTravelled;

        gameObject.SetActive(true);

        if (PlayerInformation.Instance.player.Gears < GearsCost)
        {
            // With too few gears the buy button is disabled; BuyRevive also checks the amount
            // again.
            reviveButton.interactable = false;
        }

        // StartCoroutine needs an object that is active in the hierarchy, and SetActive(true) does
        // not ensure that when a parent is inactive.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ReviveTimer());
        }
    }

    public IEnumerator ReviveTimer()
    {
        float timer = 0;

        timerImage.fillAmount = 1;

        // About 100 ticks of 0.1 s each take 0.01 off the fill, so the timer image empties over
        // roughly ten seconds.
        while (timer < 10)
        {
            yield return new WaitForSeconds(0.1f);

            timerImage.fillAmount -= 0.01f;

            timer += 0.1f;
        }

        ChangeScreens();
    }

    public void ChangeScreens()
    {
        gameObject.SetActive(false);

        endGameScreen.SetupTheEndScreen(curPoints, curGears, curKilled, curDist);
    }

    public virtual void WatchVideo()
    {
        // Stops the countdown so it cannot switch to the end screen while the ad is shown.
        StopAllCoroutines();
        StartCoroutine(ShowAd());
    }

    IEnumerator ShowAd()
    {
        // Makes up to three tries, 0.7 s apart; if no ad becomes ready, the player is revived
        // without one.
        for (int i = 0; i < 3; i++)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HandleWatchVideoResults };
                Advertisement.Show("rewardedVideo", options);
                yield break;
            }
            else
            {
                Advertisement.Initialize("YOUR_GAME_ID", false);
            }

            yield return new WaitForSeconds(0.7f);
        }

        RevivePlayer();
    }

    private void HandleWatchVideoResults(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            RevivePlayer();
        }
        else if (result == ShowResult.Skipped)
        {
            ErrorPopupController.Instance.SpawnErrorPopup("Video was skipped.");
            endGameController.BackToMenu(); //Return to main menu
        }
        else if (result == ShowResult.Failed)
        {
            ErrorPopupController.Instance.SpawnErrorPopup("Video failed to show.");
            endGameController.BackToMenu(); //Return to main menu
        }
    }

    public void BuyRevive()
    {
        if (PlayerInformation.Instance.player.Gears >= GearsCost)
        {
            // Stops the revive countdown so it cannot switch to the end screen while the purchase
            // is sent.
            StopAllCoroutines();
            var dict = new Dictionary<string, object>();
            dict["playerID"] = PlayerInformation.Instance.player.PlayerID;
            dict["player"] = PlayerInformation.Instance.player;
            dict["gearsCost"] = GearsCost;

            StartCoroutine(Server.Instance.BuyRevive(dict, (playerGears) => 
            {
                PlayerInformation.Instance.player.Gears = playerGears;

                RevivePlayer();
            }));
        }
    }

    void RevivePlayer()
    {
        GameManager.Instance.SetStatus(GameManager.GameStatus.BeforeGameStart);
        GUIManager.Instance.SetGameOverScreen(false, 0, 0, 0, 0);

        GameManager.Instance.Revived = true;

        // Speed is set before ResetLevel so the level restarts at the stored _deathSpeed.
        LevelManager.Instance.SetSpeed(LevelManager.Instance._deathSpeed);
        LevelManager.Instance.ResetLevel();
    }
}
