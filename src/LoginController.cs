/*
 * Logs a player in by email and password or by Facebook ID. When the server replies, it fills
 * PlayerInformation with the player and its seven data sections, saves the login keys to
 * PlayerPrefs and loads the "_LEVEL" scene. The loading object is shown before the request, and
 * the loading controller is hidden when the reply arrives. PlayerInformation is filled before the
 * scene load, and scripts in later scenes read the player from it. Logout deletes the same
 * PlayerPrefs keys.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using Newtonsoft.Json;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine.SceneManagement;

public class LoginController : Singleton<LoginController>
{
    public GameObject fader;

    public void LoginFromStart(string email, string password, string fbid, GameObject loadingObj)
    {
        Dictionary<string, object> user = new Dictionary<string, object>();

        // Email wins when both are given; with neither, the player object is sent empty.
        if (!string.IsNullOrEmpty(email))
        {
            user.Add("email", email);
            user.Add("password", password);
        }
        else if (!string.IsNullOrEmpty(fbid))
        {
            user.Add("fbid", fbid);
        }

        loadingObj.SetActive(true);

        Dictionary<string, object> objPlayer = new Dictionary<string, object>();
        // The request nests the credentials under "player", beside the app version string.
        objPlayer.Add("player", user);
        objPlayer.Add("versionNum", Application.version);

        StartCoroutine(Singleton<Server>.Instance.LoginPlayer(objPlayer, loadingObj, (returnPlayer) =>
        {
            Singleton<LoadingController>.Instance.Hide();
            // A null reply ends here, leaving the current scene and PlayerInformation unchanged.
            if (returnPlayer == null)
            {
                return;
            }

            //deserialize and set player
            Player player = JsonConvert.DeserializeObject<Player>(returnPlayer["player"].ToString());
            PlayerInformation.Instance.player = player;

            //deserialize and set characters
            PlayersCharacters characters = JsonConvert.DeserializeObject<PlayersCharacters>(returnPlayer["characters"].ToString());
            PlayerInformation.Instance.characters = characters;

            //deserialize and set icons
            PlayersIcons icons = JsonConvert.DeserializeObject<PlayersIcons>(returnPlayer["icons"].ToString());
            PlayerInformation.Instance.icons = icons;

            //deserialize and set bullets
            PlayersBullets bullets = JsonConvert.DeserializeObject<PlayersBullets>(returnPlayer["bullets"].ToString());
            PlayerInformation.Instance.bullets = bullets;

            //deserialize and set quests
            PlayerQuests quests = JsonConvert.DeserializeObject<PlayerQuests>(returnPlayer["quests"].ToString());
            PlayerInformation.Instance.quests = quests;

            PlayerSettings playerSettings = JsonConvert.DeserializeObject<PlayerSettings>(returnPlayer["settings"].ToString());
            PlayerInformation.Instance.settings = playerSettings;

            PlayerPowerups playerPowerups = JsonConvert.DeserializeObject<PlayerPowerups>(returnPlayer["powerups"].ToString());
            PlayerInformation.Instance.powerups = playerPowerups;

            PlayerAchievements playerAchievements = JsonConvert.DeserializeObject<PlayerAchievements>(returnPlayer["achievements"].ToString());
            PlayerInformation.Instance.achievements = playerAchievements;

            // The same branch as the request decides what is saved; for Facebook logins, the
            // stored ID comes from the server's player, not from the argument.
            if (!string.IsNullOrEmpty(email))
            {
                PlayerPrefs.SetString("email", player.Email);
                PlayerPrefs.SetString("password", password);
            }
            else if (!string.IsNullOrEmpty(fbid))
            {
                PlayerPrefs.SetString("fbID", player.FBID);
            }

            SceneManager.LoadScene("_LEVEL");
        }));
    }
}
