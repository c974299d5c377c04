/*
 * Lets a new player choose one of two starter characters and completes registration with that
 * choice. OnEnable resets the highlight to the first character. The two Set methods swap the
 * button sprites and show only the matching confirm button. Each confirm adds a character ID to
 * the registration dictionary held by registerController and posts it to the server. On success it
 * fills eight PlayerInformation sections from the returned JSON, saves login details in
 * PlayerPrefs and moves to the tutorial scene. The two press handlers differ only in the character
 * ID they send.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class CharacterRegisterSelectController : MonoBehaviour 
{

	public Sprite buddyBoyDefaultSprite;
	public Sprite buddyBoySelectedSprite;
	public Sprite bonnieBooDefaultSprite;
	public Sprite bonnieBooSelectedSprite;

	public Image buddyBoyButtonImage;
	public Image bonnieBooButtonImage;

	public Button buddyBoySelectButton;
	public Button bonnieBooSelectButton;

	public RegisterControllerNew registerController;

	public GameObject loadingObject;

	public TransitionController transitionController;

	/// <summary>
	/// Runs every time the object becomes active, so coming back to this screen always starts with
	/// the first character highlighted.
	/// </summary>
	public void OnEnable () 
	{
		SetBuddyBoySelected();
	}

	public void SetBuddyBoySelected()
	{
		buddyBoyButtonImage.sprite = buddyBoySelectedSprite;
		bonnieBooButtonImage.sprite = bonnieBooDefaultSprite;

		// Only the highlighted character's confirm button is visible, so a single press registers
		// the character that is shown.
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
		loadingObject.SetActive(true);

		// This is the dictionary object held by registerController, not a copy. Setting Character
		// here also changes registerController.playerDict, and a later press on the other button
		// overwrites the same key.
		Dictionary<string, object> postDict = registerController.playerDict;
		postDict["Character"] = 1;  //Buddy Boy will always be Character ID 1

		// loadingObject is shown before the request and is also passed to RegisterPlayer. The
		// callback hides it whether the result is null or not.
		StartCoroutine(Server.Instance.RegisterPlayer(postDict, loadingObject, delegate (Dictionary<string, object> returnPlayer)
		{
			loadingObject.SetActive(false);

			// On a null result the player stays on this screen and nothing is stored or saved.
			if (returnPlayer == null)
			{
				return;
			}

			//Set the player information
			//---------------------------------------------------------------
			Player player = JsonConvert.DeserializeObject<Player>(returnPlayer["player"].ToString());
			// Each section is read by its response key and deserialized from its string form. A
			// missing key throws KeyNotFoundException, which stops the callback before the login
			// details are saved or the scene changes.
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

			//Save Facebook ID or Your email and password locally for Auto Login
			if (postDict.ContainsKey("fbID"))
			{
				// When the dictionary has fbID, only that ID is saved. Otherwise the email comes
				// from the returned player and the password from the submitted dictionary, so a
				// dictionary without fbID must contain password or the indexer throws.
				PlayerPrefs.SetString("fbID", postDict["fbID"].ToString());
			}
			else
			{
				PlayerPrefs.SetString("email", player.Email);
				PlayerPrefs.SetString("password", postDict["password"].ToString());
			}

			//Let's go buddy!
			transitionController.TransitionToScene("_TUTORIAL");
		}));
	}

	public void BonnieBooSelectButtonPress()
	{
		// Follows the same flow as BuddyBoySelectButtonPress but sends character ID 2, and it
		// writes to the same shared dictionary.
		loadingObject.SetActive(true);

		Dictionary<string, object> postDict = registerController.playerDict;
		postDict["Character"] = 2;  //Bonnie Boo will always be Character ID 2

		StartCoroutine(Server.Instance.RegisterPlayer(postDict, loadingObject, delegate (Dictionary<string, object> returnPlayer)
		{
			loadingObject.SetActive(false);

			// A null result hides the loading object and keeps this screen, as in the other
			// handler.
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

			//Save Facebook ID or Your email and password locally for Auto Login
			if (postDict.ContainsKey("fbID"))
			{
				// Same save rule as the other handler: save fbID if it is present, otherwise save
				// email and password.
				PlayerPrefs.SetString("fbID", postDict["fbID"].ToString());
			}
			else
			{
				PlayerPrefs.SetString("email", player.Email);
				PlayerPrefs.SetString("password", postDict["password"].ToString());
			}

			//Let's go buddy!
			transitionController.TransitionToScene("_TUTORIAL");
		}));
	}
}
