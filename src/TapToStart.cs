/*
 * Landing-screen start button that logs in with credentials saved in PlayerPrefs, or opens the
 * login popup when none are saved. Start reads the saved email, password and social ID;
 * ClickToStart picks the path, and LoginFromLanding sends them with the app version to the server.
 * The response is unpacked into the shared PlayerInformation singleton, which other screens read,
 * before the level scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;

public class TapToStart : MonoBehaviour
{

    public GameObject loadingObj;
    public GameObject chooseUserNameScreen;
    public TransitionController transitionController;
    public GameObject loginPopup;

    private string email;
    private string password;
    private string fbID;

    void Start()
    {
        // GetString returns an empty string for keys never saved, which ClickToStart treats as
        // absent.
        email = PlayerPrefs.GetString("email");
        password = PlayerPrefs.GetString("password");
        fbID = PlayerPrefs.GetString("fbID");
    }

    public void ClickToStart()
    {
        if (!string.IsNullOrEmpty(email) || !string.IsNullOrEmpty(fbID))
        {
            //Yes we have an FBID / Email and Password - attempt login
            loadingObj.SetActive(true);
            //Done this way to give enough time to Load
            Invoke("LoginFromLanding", 1f);
        }
        else
        {
            //No we don't, show the login popup
            transitionController.TransitionToNewMenu(gameObject, loginPopup);

        }

    }

    public void LoginFromLanding()
    {

        Dictionary<string, object> playerInfo = new Dictionary<string, object>();
        // Email and password take priority; the social ID is sent only when no email is saved, and
        // with neither saved the player object is empty.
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
        jsonPlayerAndVer.Add("versionNum", Application.version);

        // loadingObj is handed to the server call; a null response ends the callback with no scene
        // change.
        StartCoroutine(Singleton<Server>.Instance.LoginPlayer(jsonPlayerAndVer, loadingObj, (Dictionary<string, object> returnPlayer) => {
            if (returnPlayer == null)
            {
                return;
            }

			// Each section is read by key, so a missing key throws KeyNotFoundException and the
			// scene change never runs. The settings stored here are what the settings and sound
			// screens check for null.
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

            // Runs last so every section is stored before the scene changes.
            transitionController.TransitionToScene("_LEVEL");
        }));
    }

}
