/*
 * Lets a new player choose one of two starter characters in a sign-up that is keyed by username.
 * SetupCharacterSelect must be called before either confirm: it resets the highlight to the first
 * character and stores the username that each request sends. Each confirm builds a fresh
 * dictionary holding the username and a character ID and posts it through RegisterPlayerNew. On
 * success it loads eight player data sections into PlayerInformation, saves the player ID and any
 * login details in PlayerPrefs, and moves to the tutorial scene.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class CharacterRegisterSelectControllerAB : MonoBehaviour 
{

    public Sprite buddyBoyDefaultSprite;
    public Sprite buddyBoySelectedSprite;
    public Sprite bonnieBooDefaultSprite;
    public Sprite bonnieBooSelectedSprite;

    public Image buddyBoyButtonImage;
    public Image bonnieBooButtonImage;

    public Button buddyBoySelectButton;
    public Button bonnieBooSelectButton;

    /// <summary>
    /// Holds the value passed to SetupCharacterSelect. It stays null if that call is skipped, and
    /// null is then sent as Username.
    /// </summary>
    private string userName;

    /// <summary>
    /// The highlight is reset on every call, so reopening the picker always starts on the first
    /// character.
    /// </summary>
    public void SetupCharacterSelect(string username)
    {
        SetBuddyBoySelected();
        userName = username;
    }

    public void SetBuddyBoySelected()
    {
        buddyBoyButtonImage.sprite = buddyBoySelectedSprite;
        bonnieBooButtonImage.sprite = bonnieBooDefaultSprite;

        // Only the matching confirm button is shown, so one press registers the highlighted
        // character.
        bonnieBooSelectButton.gameObject.SetActive(false);
        buddyBoySelectButton.gameObject.SetActive(true);
    }

    public void SetBonnieBooSelected()
    {
        buddyBoyButtonImage.sprite = buddyBoyDefaultSprite;
        bonnieBooButtonImage.sprite = bonnieBooSelectedSprite;

        bonnieBooSelectButton.gameObject.SetActive(true);
        buddyBoySelectButton.gameObject.SetActive(false);
    }

    public void BuddyBoySelectButtonPress()
    {
        // A new dictionary is built on each press, so nothing from an earlier attempt carries
        // over. Unlike the other picker, this one shares no state with a registration controller.
        Dictionary<string, object> postDict = new Dictionary<string, object>();
        postDict.Add("Username", userName);
        postDict.Add("Character", 1);  //Buddy Boy will always be Character ID 1

        StartCoroutine(Server.Instance.RegisterPlayerNew(postDict, delegate (Dictionary<string, object> returnPlayer)
        {
            // On a null result the player stays on this screen and nothing is stored.
            if (returnPlayer == null)
            {
                return;
            }

            //Set the player information
            //---------------------------------------------------------------
            Player player = JsonConvert.DeserializeObject<Player>(returnPlayer["player"].ToString());
            // Each section is read by its response key from a JSON string. A missing key throws
            // KeyNotFoundException and stops the callback before the player ID is saved or the
            // scene changes.
            PlayerInformation.Instance.player = player;
            PlayersCharacters pc = JsonConvert.DeserializeObject<PlayersCharacters>(returnPlayer["characters"].ToString());
            PlayerInformation.Instance.characters = pc;
            PlayersIcons pi = JsonConvert.DeserializeObject<PlayersIcons>(returnPlayer["icons"].ToString());
            PlayerInformation.Instance.icons = pi;
            PlayersBullets pb = JsonConvert.DeserializeObject<PlayersBullets>(returnPlayer["bullets"].ToString());
            PlayerInformation.Instance.bullets = pb;
            PlayerQuests pq = JsonConvert.DeserializeObject<PlayerQuests>(returnPlayer["quests"].ToString());
            PlayerInformation.Instance.quests = pq;
            PlayerSettings ps = JsonConvert.DeserializeObject<PlayerSettings>(returnPlayer["settings"].ToString());
            PlayerInformation.Instance.settings = ps;
            PlayerPowerups pp = JsonConvert.DeserializeObject<PlayerPowerups>(returnPlayer["powerups"].ToString());
            PlayerInformation.Instance.powerups = pp;
            PlayerAchievements pa = JsonConvert.DeserializeObject<PlayerAchievements>(returnPlayer["achievements"].ToString());
            // All eight sections are assigned before the player ID is written to PlayerPrefs under
            // playerID and before the transition, so the tutorial starts with PlayerInformation
            // filled.
            PlayerInformation.Instance.achievements = pa;
            //---------------------------------------------------------------

            PlayerPrefs.SetInt("playerID", player.PlayerID);

            //Save Facebook ID or Your email and password locally for Auto Login
            if (postDict.ContainsKey("fbID"))
            {
                // The chain checks fbID first, then email. If neither key is present, only the
                // player ID saved above remains for the next login.
                PlayerPrefs.SetString("fbID", postDict["fbID"].ToString());
            }
            else if (postDict.ContainsKey("email"))
            {
                // The email comes from the returned player, while the password comes from the
                // submitted dictionary.
                PlayerPrefs.SetString("email", player.Email);
                PlayerPrefs.SetString("password", postDict["password"].ToString());
            }

            //Let's go buddy!
            FindObjectOfType<TransitionController>().TransitionToScene("_TUTORIAL");
        }));
    }

    /// <summary>
    /// Follows the same flow as BuddyBoySelectButtonPress but sends character ID 2.
    /// </summary>
    public void BonnieBooSelectButtonPress()
    {
        Dictionary<string, object> postDict = new Dictionary<string, object>();
        postDict.Add("Username", userName);
        postDict.Add("Character", 2);  //Bonnie Boo will always be Character ID 2

        StartCoroutine(Server.Instance.RegisterPlayerNew(postDict, delegate (Dictionary<string, object> returnPlayer)
        {
            // A null result keeps this screen and stores nothing.
            if (returnPlayer == null)
            {
                return;
            }

            //Set the player information
            //---------------------------------------------------------------
            Player player = JsonConvert.DeserializeObject<Player>(returnPlayer["player"].ToString());
            PlayerInformation.Instance.player = player;
            PlayersCharacters pc = JsonConvert.DeserializeObject<PlayersCharacters>(returnPlayer["characters"].ToString());
            PlayerInformation.Instance.characters = pc;
            PlayersIcons pi = JsonConvert.DeserializeObject<PlayersIcons>(returnPlayer["icons"].ToString());
            PlayerInformation.Instance.icons = pi;
            PlayersBullets pb = JsonConvert.DeserializeObject<PlayersBullets>(returnPlayer["bullets"].ToString());
            PlayerInformation.Instance.bullets = pb;
            PlayerQuests pq = JsonConvert.DeserializeObject<PlayerQuests>(returnPlayer["quests"].ToString());
            PlayerInformation.Instance.quests = pq;
            PlayerSettings ps = JsonConvert.DeserializeObject<PlayerSettings>(returnPlayer["settings"].ToString());
            PlayerInformation.Instance.settings = ps;
            PlayerPowerups pp = JsonConvert.DeserializeObject<PlayerPowerups>(returnPlayer["powerups"].ToString());
            PlayerInformation.Instance.powerups = pp;
            PlayerAchievements pa = JsonConvert.DeserializeObject<PlayerAchievements>(returnPlayer["achievements"].ToString());
            PlayerInformation.Instance.achievements = pa;
            //---------------------------------------------------------------

            PlayerPrefs.SetInt("playerID", player.PlayerID);

            //Save Facebook ID or Your email and password locally for Auto Login
            if (postDict.ContainsKey("fbID"))
            {
                PlayerPrefs.SetString("fbID", postDict["fbID"].ToString());
            }
            else if (postDict.ContainsKey("email"))
            {
                PlayerPrefs.SetString("email", player.Email);
                PlayerPrefs.SetString("password", postDict["password"].ToString());
            }

            //Let's go buddy!
            FindObjectOfType<TransitionController>().TransitionToScene("_TUTORIAL");
        }));
    }
}
