/*
 * Shows a popup that asks the player to confirm buying a whole character or one of its skins with
 * gears. SetupPopup must run first: it stores the skin object that the purchase reads later,
 * writes the prompt and the cost, and either wires the yes button to the purchase or, when gears
 * fall short, hides it and shows a shop button. A confirmed purchase is posted to the server in a
 * coroutine. On success the callback replaces the player and character data in PlayerInformation,
 * refreshes the level's character and the calling page, shows a thank-you popup and destroys this
 * popup.
 */
using System;
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterPurchasePopupController : MonoBehaviour
{

	public Button yesButton;
	public Button shopButton;
	public TextMeshProUGUI purchaseText;
	public TextMeshProUGUI amountText;
	/// <summary>
	/// Assigned only in SetupPopup and read again inside the purchase callbacks, so any yes click
	/// depends on SetupPopup having run.
	/// </summary>
	private CharacterSkinObject skinObj;

    public void SetupPopup (CharacterSkinObject skin, bool isSkin, CharacterSinglePageController singlePageRef)
    {
		skinObj = skin;
		if (isSkin)
		{
			purchaseText.text = "WOULD YOU LIKE TO PURCHASE THE " + '"' + skinObj.character.DisplayName.ToUpper() + '"' + " SKIN?";
		} 
		else
		{
			// A whole-character purchase names the base character, looked up by the skin's
			// CharacterID, rather than the skin entry's own display name.
			CharacterObject charObj = CharactersController.Instance.GetCharacterByID(skin.character.CharacterID);
			purchaseText.text = "WOULD YOU LIKE TO PURCHASE " + charObj.character.DisplayName.ToUpper() + "?";
		}
		// The N0 format adds group separators and drops decimals, so 12500 shows as 12,500 under
		// an English culture.
		amountText.text = skinObj.character.Cost.ToString("N0");
		
		if (PlayerInformation.Instance.player.Gears < skinObj.character.Cost)
		{
			// Example: a cost of 5000 against 3200 gears shows a shortfall of 1,800. The yes
			// button is hidden, so no purchase can start from this popup.
			purchaseText.text = "YOU ARE " + (skinObj.character.Cost - PlayerInformation.Instance.player.Gears).ToString("N0") + " GEARS SHORT. VISIT THE GEARS VAULT TO GET MORE GEARS!";
			yesButton.gameObject.SetActive(false);
			shopButton.gameObject.SetActive(true);
		}
		else
		{
			// Old listeners are cleared first so that repeated SetupPopup calls on one popup do
			// not stack several purchase handlers on a single click.
			yesButton.onClick.RemoveAllListeners();
			yesButton.onClick.AddListener(delegate{PurchaseCharacterButton(isSkin, singlePageRef);});
		}
	}

	public void ShopButtonOnClick()
	{
		LoadUI loadUI = FindObjectOfType<LoadUI>();
		// Opens the gears vault for the shop menu instance, which is found by its clone name, and
		// passes this popup's object along.
		loadUI.SpawnGearsVaultMenu(GameObject.Find("ShopMenu(Clone)"), this.gameObject);
	}

	private void PurchaseCharacterButton(bool isSkin, CharacterSinglePageController singlePageRef)
	{
		if (isSkin)
		{
			Dictionary<string, object> postDict = new Dictionary<string, object>();
			postDict.Add("player", PlayerInformation.Instance.player);
			postDict.Add("characterID", skinObj.character.CharacterID);
			postDict.Add("skinID", skinObj.character.CharacterSkinID);

			StartCoroutine(Server.Instance.PurchaseCharacterSkin(postDict, delegate (Dictionary<string, object> returnSkins)
			{
				// A null result leaves the popup open and the stored player data unchanged.
				if (returnSkins == null)
				{
					return;
				}

				//update the player's data in player information
				Player returnPlayer = JsonConvert.DeserializeObject<Player>(returnSkins["player"].ToString());
				// The response must carry both the player and the characters keys; a missing key
				// throws KeyNotFoundException before anything below runs.
				PlayerInformation.Instance.player = returnPlayer;

				//update the player's character data in player infomation
				PlayersCharacters returnCharacters = JsonConvert.DeserializeObject<PlayersCharacters>(returnSkins["characters"].ToString());
				PlayerInformation.Instance.characters = returnCharacters;

				LevelManager.Instance.ChangeCharacter();

				singlePageRef.SetupPage(CharactersController.Instance.GetCharacterByID(skinObj.character.CharacterID));

				GameObject thankYouPopup = Instantiate(Resources.Load<GameObject>("ThankYouPopup"));
				thankYouPopup.GetComponent<ThankYouPopupController>().SetupThankYouGearShop(skinObj.character.DisplayName);
				// The popup is parented under GameUI, then reset to unit scale and zero offsets,
				// so its edges sit on its anchors.
				thankYouPopup.transform.SetParent(GameObject.Find("GameUI").transform);
				thankYouPopup.transform.localScale = Vector3.one;
				thankYouPopup.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
				thankYouPopup.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

				// The popup closes only on a successful purchase; the null path above keeps it
				// open.
				Destroy(this.gameObject);
			}));
		}
		else
		{
			Dictionary<string, object> postDict = new Dictionary<string, object>();
			postDict.Add("player", PlayerInformation.Instance.player);
			postDict.Add("characterID", skinObj.character.CharacterID);

			StartCoroutine(Server.Instance.PurchaseCharacter(postDict, delegate (Dictionary<string, object> returnCharacters)
			{
				if (returnCharacters == null)
				{
					return;
				}

				//update the player's data in player information
				Player returnPlayer = JsonConvert.DeserializeObject<Player>(returnCharacters["player"].ToString());
				PlayerInformation.Instance.player = returnPlayer;

				//update the player's character data in player infomation
				PlayersCharacters returnChars = JsonConvert.DeserializeObject<PlayersCharacters>(returnCharacters["characters"].ToString());
				PlayerInformation.Instance.characters = returnChars;

				LevelManager.Instance.ChangeCharacter();

				singlePageRef.SetupPage(CharactersController.Instance.GetCharacterByID(skinObj.character.CharacterID));

				GameObject thankYouPopup = Instantiate(Resources.Load<GameObject>("ThankYouPopup"));
				// Unlike the skin branch, the thank-you text uses the base character's name,
				// looked up by CharacterID.
				thankYouPopup.GetComponent<ThankYouPopupController>().SetupThankYouGearShop(CharactersController.Instance.GetCharacterByID(skinObj.character.CharacterID).character.DisplayName);
				thankYouPopup.transform.SetParent(GameObject.Find("GameUI").transform);
				thankYouPopup.transform.localScale = Vector3.one;
				thankYouPopup.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
				thankYouPopup.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

				Destroy(this.gameObject);
			}));
		}
	}

	public void DestroyThisObj()
	{
		// Before closing, calls Activate on the back-button script found under the first
		// CatalogController in the scene.
		FindObjectOfType<CatalogController>().gameObject.GetComponentInChildren<AndroidBackButtonScript>().Activate();
		Destroy(this.gameObject);
	}
}
