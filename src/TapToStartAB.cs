/*
 * Start button that logs in from data saved in PlayerPrefs, where a stored player ID alone is
 * enough, or else has a LoginABController show the name selection screen. OnEnable reads the saved
 * data and finds the TransitionController; ClickToStart spawns a loading screen and logs in at
 * once, with no delay. The response fills the shared PlayerInformation sections, then the level
 * scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;

public class TapToStartAB : MonoBehaviour
{

    private GameObject loadingObj;
    private TransitionController transitionController;

    private string email;
    private string password;
    private string fbID;
    private int playerID;

    void OnEnable()
    {
        transitionController = GameObject.FindObjectOfType<TransitionController>();

        // GetInt returns 0 and GetString an empty string when nothing was saved.
        playerID = PlayerPrefs.GetInt("playerID");
        email = PlayerPrefs.GetString("email");
        password = PlayerPrefs.GetString("password");
        fbID = PlayerPrefs.GetString("fbID");
    }

    public void ClickToStart()
    {
        if (!string.IsNullOrEmpty(email) || !string.IsNullOrEmpty(fbID) || playerID > 0)
        {
            // The spawned loading screen is kept so it can be passed to the server call.
            loadingObj = GameObject.FindObjectOfType<LoginABController>().SpawnLoadingScreen();
            LoginFromLanding();
        }
        else
        {
            GameObject.FindObjectOfType<LoginABController>().SpawnNameSelectScreen();
        }

    }

    public void LoginFromLanding()
    {

        Dictionary<string, object> playerInfo = new Dictionary<string, object>();
        // The player ID goes along with the email or social ID when set; no app version is sent.
        if (playerID != 0) {
            playerInfo.Add("playerid", playerID);
        }

        // Email and password win over the social ID.
        if (!string.IsNullOrEmpty(email))
        {
            playerInfo.Add("email", email);
            playerInfo.Add("password", password);
        }
        else if (!string.IsNullOrEmpty(fbID))
        {
            playerInfo.Add("fbid", fbID);
        }

        Dictionary<string, object> jsonPlayerAndVer = new Dictionary<string, object>();
        jsonPlayerAndVer.Add("player", playerInfo);

        StartCoroutine(Singleton<Server>.Instance.LoginPlayer(jsonPlayerAndVer, loadingObj, (Dictionary<string, object> returnPlayer) => {
            // A null response stops here with no scene change.
            if (returnPlayer == null)
            {
                return;
            }

			// Sections are read by key; a missing one throws KeyNotFoundException before the scene
			// change. The settings stored here are what the settings screen and SoundsController
			// wait for.
			Player player = JsonConvert.DeserializeObject<Player>(returnPlayer["player"].ToString());
			Singleton<PlayerInformation>.Instance.player = player;

			PlayersCharacters tempChars = JsonConvert.DeserializeObject<PlayersCharacters>(returnPlayer["characters"].ToString());
			Singleton<PlayerInformation>.Instance.characters = tempChars;

			PlayersIcons tempIcons = JsonConvert.DeserializeObject<PlayersIcons>(returnPlayer["icons"].ToString());
			Singleton<PlayerInformation>.Instance.icons = tempIcons;

			PlayersBullets bullets = JsonConvert.DeserializeObject<PlayersBullets>(returnPlayer["bullets"].ToString());
			Singleton<PlayerInformation>.Instance.bullets = bullets;

			PlayerQuests quests = JsonConvert.DeserializeObject<PlayerQuests>(returnPlayer["quests"].ToString());
			Singleton<PlayerInformation>.Instance.quests = quests;

			PlayerSettings settings = JsonConvert.DeserializeObject<PlayerSettings>(returnPlayer["settings"].ToString());
			Singleton<PlayerInformation>.Instance.settings = settings;

			PlayerPowerups powerups = JsonConvert.DeserializeObject<PlayerPowerups>(returnPlayer["powerups"].ToString());
			Singleton<PlayerInformation>.Instance.powerups = powerups;

            PlayerAchievements achievements = JsonConvert.DeserializeObject<PlayerAchievements>(returnPlayer["achievements"].ToString());
            Singleton<PlayerInformation>.Instance.achievements = achievements;

            // Runs after every section is stored.
            transitionController.TransitionToScene("_LEVEL");
        }));
    }

}
