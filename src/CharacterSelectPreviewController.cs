/*
 * Shows one character's skins in a preview panel, lets the player step through them with arrow
 * buttons and equips the one shown. SetupPreview must run first: it stores the skin list and the
 * button that opened the preview, rewires the three buttons, picks the starting index and spawns
 * the first preview. The arrows move currentIndex and keep it in range by disabling themselves at
 * either end. Equipping updates the local character data, moves the equipped icon in
 * selectController and reports the choice to the server.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CharacterSelectPreviewController : MonoBehaviour 
{

	private List<CharacterSkinObject> characterSkins;
	private CharacterSkinObject currentSkinSelected;
	/// <summary>
	/// The position of currentSkinSelected in characterSkins. The arrows keep it within 0 to
	/// Count-1.
	/// </summary>
	private int currentIndex;
	private CharacterSelectButton currentlySelectedButton;

	public CharactersSelectController selectController;
	public Button leftArrow;
	public Button rightArrow;
	public Button equipButton;

	public Transform playerPreviewSection;

	public void SetupPreview(List<CharacterSkinObject> skins, int charID, CharacterSelectButton selectButton)
	{
		characterSkins = skins;

		equipButton.onClick.RemoveAllListeners();
		equipButton.onClick.AddListener(delegate{OnEquipButton();});

		rightArrow.onClick.RemoveAllListeners();
		rightArrow.onClick.AddListener(delegate{RightButton();});

		leftArrow.onClick.RemoveAllListeners();
		leftArrow.onClick.AddListener(delegate{LeftButton();});

		currentlySelectedButton = selectButton;

		// If the equipped skin is in this list, the preview starts on it. Example: with the
		// equipped skin at index 2 of 3, left is enabled and right is disabled.
		if (characterSkins.Any(a => a.character.CharacterSkinID == PlayerInformation.Instance.characters.CurrentCharacterSkinID))
		{
			currentSkinSelected = characterSkins.FirstOrDefault(
				a => a.character.CharacterSkinID == PlayerInformation.Instance.characters.CurrentCharacterSkinID);

			currentIndex = characterSkins.IndexOf(currentSkinSelected);

			if (currentIndex == 0)
			{
				leftArrow.interactable = false;
			}
			else
			{
				leftArrow.interactable = true;
			}

			if (currentIndex + 1 == characterSkins.Count)
			{
				rightArrow.interactable = false;
			}
			else
			{
				rightArrow.interactable = true;
			}
		}
		else
		{
			// Otherwise the preview starts at the first skin. An empty list throws here on
			// skins[0].
			currentSkinSelected = skins[0];
			currentIndex = 0;

			if (skins.Count <= 1)
			{
				rightArrow.interactable = false;
			}
			else
			{
				rightArrow.interactable = true;
			}

			leftArrow.interactable = false;
		}

		ChangePreviewCharacter();
	}

	private void RightButton()
	{
		// Tests the index about to be reached. With 4 skins at index 2, the next index, 3, is the
		// last one, so right is disabled before the step.
		if (currentIndex + 1 == characterSkins.Count - 1)
		{
			rightArrow.interactable = false;
		}
		else
		{
			rightArrow.interactable = true;
		}

		leftArrow.interactable = true;

		currentIndex++;
		currentSkinSelected = characterSkins[currentIndex];
		ChangePreviewCharacter();
	}

	private void LeftButton()
	{
		// Mirror of RightButton: stepping from index 1 to 0 disables left.
		if (currentIndex - 1 == 0)
		{
			leftArrow.interactable = false;
		}
		else
		{
			leftArrow.interactable = true;
		}

		rightArrow.interactable = true;

		currentIndex--;
		currentSkinSelected = characterSkins[currentIndex];
		ChangePreviewCharacter();
	}

	private void OnEquipButton()
	{
		// The local data changes immediately, before the server call and whether or not that call
		// succeeds.
		PlayerInformation.Instance.characters.CurrentCharacterID = currentSkinSelected.character.CharacterID;
		PlayerInformation.Instance.characters.CurrentCharacterSkinID = currentSkinSelected.character.CharacterSkinID;
		LevelManager.Instance.ChangeCharacter();

		//Change the currently equipped icon to default
		selectController.currentEquipped.GetComponent<CharacterSelectButton>().ResetSprite();

		//Change the character icone to equipped
		currentlySelectedButton.ChangeToEquippedSprite();

		//Change the new currently equipped
		selectController.currentEquipped = currentlySelectedButton.gameObject;

		//-----------------------------------------
		//Change the database to reflect equipped change
		Dictionary<string, object> postDict = new Dictionary<string, object>();
		postDict["player"] = PlayerInformation.Instance.player;
		postDict["characterID"] = currentSkinSelected.character.CharacterID;
		postDict["skinID"] = currentSkinSelected.character.CharacterSkinID;

		StartCoroutine(Server.Instance.UpdatePlayerCharacter(postDict, delegate (int returnCharacter)
		{
			// The server reply overwrites only CurrentCharacterID; the skin ID keeps the value set
			// locally.
			PlayerInformation.Instance.characters.CurrentCharacterID = returnCharacter;
		}));
		//-----------------------------------------
	}

	private void ChangePreviewCharacter()
	{
		// Destroy is deferred to the end of the frame, so the loop still visits each old child,
		// and the old preview is gone before the next frame renders.
		foreach (Transform child in playerPreviewSection)
		{
			Destroy(child.gameObject);
		}

		// The prefab comes from the controller's lookup by skin ID, not from the list entry. It is
		// placed at the section's origin with unit scale.
		GameObject previewCharObj = Instantiate(CharactersController.Instance.
			GetCharacterSkinByID(currentSkinSelected.character.CharacterSkinID).charPreviewPrefab);
		previewCharObj.transform.SetParent(playerPreviewSection);
		previewCharObj.transform.localScale = Vector3.one;
		previewCharObj.transform.localPosition = Vector3.zero;
	}
}
