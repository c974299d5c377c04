/*
 * Wraps every call the game makes to its HTTP backend in Unity coroutines that either post JSON or
 * fetch catalog lists, and hand the parsed reply to a caller-supplied callback. Each POST method
 * adds the auth key to the caller's dictionary, builds the request through Post, waits on
 * SendWebRequest, and then routes the outcome in a fixed order: status 400, then 500, then any
 * other network or HTTP failure. Only when none of these match is the body deserialized and the
 * callback invoked. Failures show a popup through ErrorPopupController and are reported back to
 * the server through the LogError overloads, which start a separate coroutine on this same
 * component. The GET catalog methods show no popups and only write failures to the Unity log,
 * while several POST methods also drive a loading overlay through LoadingController or through the
 * cached LoadUI in TurnOnLoading and TurnOffLoading.
 */
using Facebook.Unity;
using MoreMountains.Tools;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Derives from Singleton&lt;Server&gt;, and it calls StartCoroutine, so it runs as a component in
/// a scene. None of the public IEnumerator methods below does anything until a caller passes it to
/// StartCoroutine, because an iterator body only runs when it is enumerated.
/// </summary>
public class Server : Singleton<Server>
{
	public bool useLocal = false;

	/// <summary>
	/// Cached overlay reference shared by TurnOnLoading and TurnOffLoading. It starts null, is
	/// filled on first use, and is looked up again whenever it reads as null, which for a Unity
	/// object also covers one that has been destroyed.
	/// </summary>
	private LoadUI loadUI;

	/// <summary>
	/// Added to every POST body under the key "auth_key"; the GET catalog requests in this class do
	/// not send it.
	/// </summary>
	private const string auth_key = "YOUR_AUTH_KEY";
	/// <summary>
	/// Base address that each request path is joined to by plain string concatenation, so it must
	/// end with a slash: the path "api/icons" is appended directly after it. Because the field is
	/// public, it can be changed on the component before any request is built.
	/// </summary>
	public string db = "https://game-backend.example/";

	/// <summary>
	/// Registers a player through "api/player/add" and passes the server's JSON object to
	/// returnPlayer. The dict must not already contain "auth_key", because Dictionary.Add throws on
	/// a duplicate key, so one dictionary cannot be reused for a second call. returnPlayer runs
	/// only on success; no failure branch calls back.
	/// </summary>
	public IEnumerator RegisterPlayer(Dictionary<string,object> dict, GameObject loadingObj, Action <Dictionary<string, object>> returnPlayer)
    {
		LoadingController.Instance.Show();

		// Mutates the caller's dictionary, so the caller sees the extra "auth_key" entry after
		// this line runs.
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/add", dict);
		// Suspends the coroutine until the request completes or fails; every check below reads the
		// finished request.
		yield return post.SendWebRequest();

        // remove loade
        loadingObj.SetActive(false);

		// A 404 response is neither 400 nor 500, but it sets isHttpError, so it falls through to
		// the third branch and shows "Trouble connecting...". A dropped connection reports
		// responseCode 0 and ends up in that branch as well.
		if (post.responseCode == 400)
        {
			// A 400 response whose body contains the case-sensitive text "Version" is treated as a
			// version mismatch. Only the version prompt is shown; there is no popup and no error
			// log.
			if (post.downloadHandler.text.Contains("Version"))
            {
				VersionController.Instance.ShowMismatchVersion();
            }
			else
            {
				ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
				// Passes a fresh Player, so LogError records the message without a player id. The
				// logged text is post.error, while the popup above shows the response body.
				LogError(new Player(), "RegisterPlayer", post.error);
			}
		}
		else if (post.responseCode == 500)
        {
			// For a 500 response, the popup shows Unity's error string instead of the response
			// body.
			ErrorPopupController.Instance.SpawnErrorPopup(post.error);
			LogError(new Player(), "RegisterPlayer", post.error);
		}
        else if (post.isNetworkError || post.isHttpError)
        {
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "RegisterPlayer", post.error);
		}
        else
        {
            // Parses the body as a generic JSON object. A body that is not a JSON object makes
            // DeserializeObject throw, which ends the coroutine before returnPlayer runs.
            Dictionary<string, object> tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
        }
	}

	/// <summary>
	/// Follows the same flow as RegisterPlayer against "api/player/addnew", but with no loading
	/// controller, no loadingObj and no version check. Every 400 body goes straight into the error
	/// popup.
	/// </summary>
	public IEnumerator RegisterPlayerNew(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnPlayer)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/addnew", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "RegisterPlayer", post.error);
		}
		else if (post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.error);
			LogError(new Player(), "RegisterPlayer", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "RegisterPlayer", post.error);
		}
		else
		{
			Dictionary<string, object> tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Has the same shape as RegisterPlayerNew but posts to "api/player/registernew". It needs no
	/// "player" entry, because failures are logged with a fresh Player.
	/// </summary>
	public IEnumerator RegisterPlayerFromInGame(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnPlayer)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/registernew", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "RegisterPlayer", post.error);
		}
		else if (post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.error);
			LogError(new Player(), "RegisterPlayer", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "RegisterPlayer", post.error);
		}
		else
		{
			Dictionary<string, object> tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Posts a name change and returns the server's JSON object. Here 400 and 500 share one branch
	/// that shows the response body. The dict must contain "player", because both failure branches
	/// read dict["player"]; without it the indexer throws KeyNotFoundException right after the
	/// popup appears.
	/// </summary>
	public IEnumerator RegisterName(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnPlayer)
	{
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/changename", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			// Round-trips dict["player"] through JSON to turn whatever object the caller stored
			// there into a Player, so LogError can read its PlayerID.
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "RegisterName", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "RegisterName", post.error);
		}
		else
		{
			Dictionary<string, object> tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Logs in through "api/player/login". Every failure except a version mismatch removes the
	/// saved "fbID", "email" and "password" preferences and calls FB.LogOut, so no stored login
	/// survives a failed attempt.
	/// </summary>
	public IEnumerator LoginPlayer(Dictionary<string, object> dict, GameObject loadingObj, Action<Dictionary<string, object>> returnPlayer)
	{
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/login", dict);
		yield return post.SendWebRequest();
		// Hides the caller's loading object once the request completes, whatever the outcome,
		// including a version mismatch.
		loadingObj.SetActive(false);


		if (post.responseCode == 400)
		{
			if (post.downloadHandler.text.Contains("Version"))
            {
				VersionController.Instance.ShowMismatchVersion();
            }
			else
            {
				// In this branch the log carries the response body rather than post.error, and the
				// log is written before the popup appears.
				LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "LoginPlayer", post.downloadHandler.text);
				ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);

				PlayerPrefs.DeleteKey("fbID");
				PlayerPrefs.DeleteKey("email");
				PlayerPrefs.DeleteKey("password");
				FB.LogOut();

				// This is the only failure path in the class that calls back, and it passes null.
				// Callers must handle null here, while the 500 and connection branches below never
				// invoke returnPlayer.
				returnPlayer(null);
			}
		}
		else if (post.responseCode == 500)
		{
			// A fixed message replaces the response body for 500 responses.
			ErrorPopupController.Instance.SpawnErrorPopup("SERVER ERROR! CONTACT SUPPORT IF THIS CONTINUES.");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "LoginPlayer", post.error);

			PlayerPrefs.DeleteKey("fbID");
			PlayerPrefs.DeleteKey("email");
			PlayerPrefs.DeleteKey("password");
			FB.LogOut();
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "LoginPlayer", post.error);

			PlayerPrefs.DeleteKey("fbID");
			PlayerPrefs.DeleteKey("email");
			PlayerPrefs.DeleteKey("password");
			FB.LogOut();
		}
		else
		{
			Dictionary<string, object> tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Asks "api/player/username/dupcheck" about a username and passes the parsed boolean to
	/// returnPlayer. The body must be exactly a JSON true or false; any other text makes
	/// DeserializeObject&lt;bool&gt; throw. Failures are logged with a fresh Player, so dict needs
	/// no "player" entry.
	/// </summary>
	public IEnumerator CheckUsername(Dictionary<string, object> dict, Action<bool> returnPlayer)
	{
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/username/dupcheck", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			// Joins post.error and the body so the log keeps the server's reason: error E and body
			// B are logged as "E: B".
			LogError(new Player(), "checkusername", post.error + ": " + post.downloadHandler.text);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "checkusername", post.error);
		}
		else
		{
			// The boolean is passed on exactly as the server sent it; this method adds no meaning
			// to true or false.
			var tempDict = (JsonConvert.DeserializeObject<bool>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Follows the CheckUsername pattern against "api/player/email/dupcheck", and the boolean comes
	/// straight from the body.
	/// </summary>
	public IEnumerator CheckEmail(Dictionary<string, object> dict, Action<bool> returnPlayer)
	{
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/email/dupcheck", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "checkusername", post.error + ": " + post.downloadHandler.text);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "checkusername", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<bool>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Follows the same boolean pattern against "api/player/playerexist", and shows the loading
	/// controller before the request.
	/// </summary>
	public IEnumerator PlayerExists(Dictionary<string, object> dict, Action<bool> returnPlayer)
	{
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/playerexist", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "playerexists", post.error + ": " + post.downloadHandler.text);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "playerexists", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<bool>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Runs the same boolean check against "api/player/facebook/dupcheck"; any body other than true
	/// or false throws during parsing.
	/// </summary>
	public IEnumerator CheckFBID(Dictionary<string, object> dict, Action<bool> returnPlayer)
	{
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/facebook/dupcheck", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "checkusername", post.error + ": " + post.downloadHandler.text);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "checkusername", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<bool>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Sends end-of-game data to "api/player/endGame" and returns the server's JSON object. The
	/// dict must carry "player" for the failure logs.
	/// </summary>
	public IEnumerator GameEnd(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnPlayer)
	{
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/endGame", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "GameEnd", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "GameEnd", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Posts to "api/purchase/", with a trailing slash, unlike the GET path "api/purchase" used by
	/// GetAllIAPs. The reply is deserialized directly into a Player rather than a dictionary.
	/// </summary>
	public IEnumerator Purchase(Dictionary<string, object> dict, Action<Player> returnPlayer)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/purchase/", dict);
		// The overlay is switched on after the request object is built and before it is sent. It
		// is switched off as soon as the response arrives, before any branch runs, so it is hidden
		// on success and on every failure.
		TurnOnLoading();
		yield return post.SendWebRequest();
		TurnOffLoading();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "Purchase", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "Purchase", post.error);
		}
		else
		{
			// The JSON fields are mapped onto Player by name; fields the server omits keep
			// Player's defaults.
			var tempDict = (JsonConvert.DeserializeObject<Player>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Buys a character through "api/characters/purchase" and returns the server's JSON object. It
	/// also shows LoadingController before wrapping the send in TurnOnLoading and TurnOffLoading.
	/// </summary>
	public IEnumerator PurchaseCharacter(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnPlayer)
	{
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/characters/purchase", dict);
		TurnOnLoading();
		yield return post.SendWebRequest();
		TurnOffLoading();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "PurchaseCharacter", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "PurchaseCharacter", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Buys a skin through "api/characters/purchase/skin", following the same flow and loading
	/// steps as PurchaseCharacter.
	/// </summary>
	public IEnumerator PurchaseCharacterSkin(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnPlayer)
    {
		LoadingController.Instance.Show();

		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/characters/purchase/skin", dict);
		TurnOnLoading();
		yield return post.SendWebRequest();
		TurnOffLoading();
		
		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "PurchaseCharacterSkin", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "PurchaseCharacterSkin", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Buys bullets through "api/bullets/purchase" behind the LoadUI overlay only, and passes the
	/// server's JSON object to returnBullets.
	/// </summary>
	public IEnumerator PurchaseBullets(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnBullets)
    {
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/bullets/purchase", dict);
		TurnOnLoading();
		yield return post.SendWebRequest();
		TurnOffLoading();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "PurchaseBullets", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "PurchaseBullets", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnBullets(tempDict);
		}
	}

	/// <summary>
	/// Posts an error entry to "api/errorlog/add". It reports its own failures only as popups and
	/// never calls the logging overload, so a failing log request cannot trigger another one. Only
	/// 400, 500 and network errors are surfaced; other HTTP errors such as 404 pass silently, and
	/// success produces no callback.
	/// </summary>
	public IEnumerator LogError(Dictionary<string, object> dict)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/errorlog/add", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
		}
		else if (post.isNetworkError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.error);
		}
	}

	/// <summary>
	/// Saves settings through "api/player/updatesettings" and returns the server's JSON object;
	/// dict needs "player" for the failure logs.
	/// </summary>
	public IEnumerator UpdateSettings(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnPlayer)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/updatesettings", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdateSettings", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdateSettings", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnPlayer(tempDict);
		}
	}

	/// <summary>
	/// Sets the player's icon through "api/icons/set". The reply must be a bare JSON integer, which
	/// is passed to returnIcon.
	/// </summary>
	public IEnumerator UpdatePlayerIcon(Dictionary<string, object> dict, Action<int> returnIcon)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/icons/set", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdatePlayerIcon", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdatePlayerIcon", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<int>(post.downloadHandler.text));

			returnIcon(tempDict);
		}
	}

	/// <summary>
	/// Posts to "api/player/revive" and expects a bare JSON integer. It is parsed as a long, so
	/// values above the int range still fit, and the result goes to playerGears.
	/// </summary>
	public IEnumerator BuyRevive(Dictionary<string, object> dict, Action<long> playerGears)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/player/revive", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "BuyRevive", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "BuyRevive", post.error);
		}
		else
		{
			// A body such as 3000000000 parses here, where an int target would throw.
			var tempDict = (JsonConvert.DeserializeObject<long>(post.downloadHandler.text));

			playerGears(tempDict);
		}
	}

	/// <summary>
	/// Sets the active character through "api/characters/set"; the reply is parsed as an int and
	/// passed to returnCharacter.
	/// </summary>
	public IEnumerator UpdatePlayerCharacter(Dictionary<string, object> dict, Action<int> returnCharacter)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/characters/set", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdatePlayerCharacter", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdatePlayerCharacter", post.error);
		} else
		{
			var tempDict = (JsonConvert.DeserializeObject<int>(post.downloadHandler.text));

			returnCharacter(tempDict);
		}
	}

	/// <summary>
	/// Posts the caller's dictionary to the leaderboard path and returns the JSON object.
	/// Leaderboard calls log with a fresh Player, so dict needs no "player" entry.
	/// </summary>
	public IEnumerator GetOverallTop20(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnDict)
    {
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/leaderboards/overallTop20", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "GetOverallTop20", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "GetOverallTop20", post.error);
		} else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnDict(tempDict);
		}
	}

	/// <summary>
	/// Follows the same leaderboard flow against "api/leaderboards/overallPlayer".
	/// </summary>
	public IEnumerator GetOverallPlayer(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnDict)
    {
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/leaderboards/overallPlayer", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "GetOverallPlayer", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "GetOverallPlayer", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnDict(tempDict);
		}
	}

	/// <summary>
	/// Follows the same leaderboard flow against "api/leaderboards/singleTop20".
	/// </summary>
	public IEnumerator GetSingleTop20(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnDict)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/leaderboards/singleTop20", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "GetSingleTop20", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "GetSingleTop20", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnDict(tempDict);
		}
	}

	/// <summary>
	/// Follows the same leaderboard flow against "api/leaderboards/singlePlayer".
	/// </summary>
	public IEnumerator GetSinglePlayer(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnDict)
	{
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/leaderboards/singlePlayer", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(new Player(), "GetSinglePlayer", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(new Player(), "GetSinglePlayer", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnDict(tempDict);
		}
	}

	/// <summary>
	/// Sets bullets through "api/bullets/set" and passes the bare integer from the body to
	/// returnBullets.
	/// </summary>
	public IEnumerator UpdatePlayerBullets(Dictionary<string, object> dict, Action<int> returnBullets)
    {
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/bullets/set", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdatePlayerBullets", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdatePlayerBullets", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<int>(post.downloadHandler.text));

			returnBullets(tempDict);
		}
	}

	/// <summary>
	/// Posts to "api/powerups/change" and deserializes the reply into a PlayerPowerups object for
	/// the callback.
	/// </summary>
	public IEnumerator UpdatePowerups(Dictionary<string, object> dict, Action<PlayerPowerups> playerPowerups)
    {
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/powerups/change", dict);
		yield return post.SendWebRequest();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdatePlayerBullets", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpdatePlayerBullets", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<PlayerPowerups>(post.downloadHandler.text));

			playerPowerups(tempDict);
		}
	}

	/// <summary>
	/// Upgrades a powerup through "api/powerups/upgrade" behind the LoadUI overlay, and returns the
	/// server's JSON object.
	/// </summary>
	public IEnumerator UpgradePowerups(Dictionary<string, object> dict, Action<Dictionary<string, object>> returnDict)
    {
		dict.Add("auth_key", auth_key);

		UnityWebRequest post = Post("api/powerups/upgrade", dict);
		TurnOnLoading();
		yield return post.SendWebRequest();
		TurnOffLoading();

		if (post.responseCode == 400 || post.responseCode == 500)
		{
			ErrorPopupController.Instance.SpawnErrorPopup(post.downloadHandler.text);
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpgradePowerups", post.error);
		}
		else if (post.isNetworkError || post.isHttpError)
		{
			ErrorPopupController.Instance.SpawnErrorPopup("Trouble connecting...");
			LogError(JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(dict["player"])), "UpgradePowerups", post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<Dictionary<string, object>>(post.downloadHandler.text));

			returnDict(tempDict);
		}
	}

	/// <summary>
	/// Fetches the character catalog with a plain GET that carries no auth key. Failures, including
	/// 400 and 500, only reach Debug.Log: there is no popup, no server log and no callback, so a
	/// caller waiting on returnCharacters gets nothing.
	/// </summary>
	public IEnumerator GetAllCharacters(Action<List<Character>> returnCharacters)
	{
		UnityWebRequest post = Get("api/characters");
		yield return post.SendWebRequest();

		if (post.isNetworkError || post.isHttpError)
		{
			Debug.Log(post.error);
		}
		else
		{
			// Expects a JSON array; each element is mapped onto a Character by Json.NET's default
			// member matching.
			var tempDict = (JsonConvert.DeserializeObject<List<Character>>(post.downloadHandler.text));

			returnCharacters(tempDict);
		}
	}

	/// <summary>
	/// Fetches the skin catalog from "api/characters/skins", with the same log-only failure
	/// handling.
	/// </summary>
	public IEnumerator GetAllCharacterSkins(Action<List<CharacterSkin>> returnCharacters)
	{
		UnityWebRequest post = Get("api/characters/skins");
		yield return post.SendWebRequest();

		if (post.isNetworkError || post.isHttpError)
		{
			Debug.Log(post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<List<CharacterSkin>>(post.downloadHandler.text));

			returnCharacters(tempDict);
		}
	}

	/// <summary>
	/// Fetches the icon catalog from "api/icons", with the same log-only failure handling.
	/// </summary>
	public IEnumerator GetAllPlayerIcons(Action<List<PlayerIcon>> returnIcons)
	{
		UnityWebRequest post = Get("api/icons");
		yield return post.SendWebRequest();

		if (post.isNetworkError || post.isHttpError)
		{
			Debug.Log(post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<List<PlayerIcon>>(post.downloadHandler.text));

			returnIcons(tempDict);
		}
	}

	/// <summary>
	/// Fetches the bullet catalog from "api/bullets", with the same log-only failure handling.
	/// </summary>
	public IEnumerator GetAllPlayerBullets(Action<List<PlayerBullet>> returnBullets)
    {
		UnityWebRequest post = Get("api/bullets");
		yield return post.SendWebRequest();

		if (post.isNetworkError || post.isHttpError)
		{
			Debug.Log(post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<List<PlayerBullet>>(post.downloadHandler.text));

			returnBullets(tempDict);
		}
	}

	/// <summary>
	/// Fetches the powerup catalog from "api/powerups", with the same log-only failure handling.
	/// </summary>
	public IEnumerator GetAllPowerups(Action<List<Powerup>> returnPowerups)
    {
		UnityWebRequest post = Get("api/powerups");
		yield return post.SendWebRequest();

		if (post.isNetworkError || post.isHttpError)
		{
			Debug.Log(post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<List<Powerup>>(post.downloadHandler.text));

			returnPowerups(tempDict);
		}
	}

	/// <summary>
	/// Fetches the in-app purchase list from "api/purchase", with the same log-only failure
	/// handling.
	/// </summary>
	public IEnumerator GetAllIAPs(Action<List<InAppPurchase>> returnIAPs)
	{
		UnityWebRequest post = Get("api/purchase");
		yield return post.SendWebRequest();

		if (post.isNetworkError || post.isHttpError)
		{
			Debug.Log(post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<List<InAppPurchase>>(post.downloadHandler.text));

			returnIAPs(tempDict);
		}
	}

	/// <summary>
	/// Fetches the level-up table from "api/levelups"; the body must be a JSON array of LevelUp
	/// entries.
	/// </summary>
	public IEnumerator GetAllLevelUps(Action<List<LevelUp>> returnLevelUps)
	{
		UnityWebRequest post = Get("api/levelups");
		yield return post.SendWebRequest();

		if (post.isNetworkError || post.isHttpError)
		{
			Debug.Log(post.error);
		}
		else
		{
			var tempDict = (JsonConvert.DeserializeObject<List<LevelUp>>(post.downloadHandler.text));

			returnLevelUps(tempDict);
		}
	}

	#region Extra

	/// <summary>
	/// Builds a POST request but does not send it; the caller must call SendWebRequest. The whole
	/// dictionary is serialized to JSON and encoded as UTF-8.
	/// </summary>
	UnityWebRequest Post(string urlExt, Dictionary<string, object> dict)
	{
		UnityWebRequest www = new UnityWebRequest(db + urlExt, "POST");
		// A dict holding "name" set to "A" plus the added auth entry becomes the bytes of an
		// object with both keys, written in the dictionary's enumeration order.
		byte[] bodyRaw = new UTF8Encoding().GetBytes(JsonConvert.SerializeObject(dict));
		www.uploadHandler = new UploadHandlerRaw(bodyRaw);
		// Set explicitly because a UnityWebRequest created with the constructor has no download
		// handler, and every caller reads downloadHandler.text.
		www.downloadHandler = new DownloadHandlerBuffer();
		// Declares the body as JSON so the server parses it that way.
		www.SetRequestHeader("Content-Type", "application/json");
		return (www);
	}

	UnityWebRequest Get(string urlExt)
	{
		// UnityWebRequest.Get already attaches a buffering download handler, which the catalog
		// methods read.
		UnityWebRequest www = UnityWebRequest.Get(db + urlExt);
		return (www);
	}

	/// <summary>
	/// Builds an ErrorLogEntry and sends it under the "error" key through the coroutine overload.
	/// The coroutine is started on this component, so callers neither start it nor wait for it.
	/// </summary>
	public void LogError(Player player, string type, string error)
    {
		ErrorLogEntry errorLog = new ErrorLogEntry();

		// A null player, or one the != operator treats as equal to a new Player, gives only the
		// error text. Otherwise the id is stored in PlayerID and also appended to the text: error
		// "timeout" with PlayerID 42 becomes "timeout id: 42".
		if (player != null && player != new Player())
        {
			errorLog.PlayerID = player.PlayerID;
			errorLog.Error = error + " id: " + player.PlayerID;
		} else
        {
			errorLog.Error = error;
		}

		errorLog.Type = type;

		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["error"] = errorLog;
		// The coroutine overload adds "auth_key" to this freshly built dictionary, so that Add
		// cannot collide with an existing key.
		StartCoroutine(LogError(dict));
	}

	/// <summary>
	/// Shows the LoadUI overlay if one exists in the scene, and does nothing if none is found.
	/// SetActive is called only when the overlay is not already active in the hierarchy.
	/// </summary>
	public void TurnOnLoading()
	{
		if (loadUI == null)
		{
			loadUI = FindObjectOfType<LoadUI>();
		}
		// If a parent of loadingUI is inactive, activeInHierarchy reads false, so SetActive(true)
		// is called, but the overlay stays hidden until that parent is activated.
		if (loadUI != null && !loadUI.loadingUI.activeInHierarchy)
		{
			loadUI.loadingUI.SetActive(true);
		}
	}

	/// <summary>
	/// Mirrors TurnOnLoading. It deactivates only when the overlay is active in the hierarchy, so
	/// with an inactive parent the call is skipped and loadingUI keeps its own active flag.
	/// </summary>
	public void TurnOffLoading()
	{
		if (loadUI == null)
		{
			loadUI = FindObjectOfType<LoadUI>();
		}
		if (loadUI != null && loadUI.loadingUI.activeInHierarchy)
		{
			loadUI.loadingUI.SetActive(false);
		}
	}

	#endregion
}
