/*
 * Routes a player's death either to the revive offer or to the final end screen, and reloads the
 * current scene for restart or menu. While GameManager.Revived is false, a death hides the end
 * screen and shows the revive screen. Once the player has revived, a death shows the end screen
 * with the same four figures.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

public class GameEndController : MonoBehaviour {
    public TheEndController gameEndController;
    public ReviveScreenController reviveScreenController;

    public void OnDeath(long points, long gears, int enemiesKilled, long distanceTravelled){
        if (!Singleton<GameManager>.Instance.Revived) // not revived for the first time
        {
            gameEndController.gameObject.SetActive(false);
            reviveScreenController.SetupReviveScreen(points, gears, enemiesKilled, distanceTravelled);
        }
        else
        {// revived
            reviveScreenController.gameObject.SetActive(false);
            gameEndController.SetupTheEndScreen(points, gears, enemiesKilled, distanceTravelled);
        }
    }

    public virtual void RestartLevel()
    {
        // restart menuless
        if (PlayerInformation.Instance != null)
        {
            // BackToMenu reloads the same scene without setting this flag, so the flag is the only
            // difference between the two actions.
            PlayerInformation.Instance.restartNoMenu = true;
        }
        // we reload the scene
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }

    public virtual void BackToMenu()
    {
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }
}
