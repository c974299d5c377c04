/*
 * A character button on the selection screen that holds one CharacterObject and swaps its Image
 * sprite among normal, selected and equipped states fetched from CharactersController. Each state
 * uses the same name rule, trimming names that contain "default", and a click passes this
 * GameObject to the CharactersSelectController on or above it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectButton : MonoBehaviour
{
    private CharactersSelectController selectController;
    private Button button;
    public CharacterObject characterObject;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        // GetComponentInParent checks this object and then its ancestors, finding the controller
        // whose list the button was added under.
        selectController= transform.GetComponentInParent<CharactersSelectController>();
        button.onClick.AddListener(OnButtonClick);
    }

    public void SetupCharacterSelectButton(CharacterObject charObj)
    {
        characterObject = charObj;
        // Names containing "default" are cut before their last underscore, so "hero_default" looks
        // up "hero"; such a name needs an underscore, since LastIndexOf returns -1 otherwise and
        // Substring then throws.
        if (charObj.character.Name.Contains("default"))
        {
            string n = charObj.character.Name;
            int lastIndex = n.LastIndexOf("_", System.StringComparison.Ordinal);
            GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetSelectNotActiveOrSelectedSprite(n.Substring(0,lastIndex));
        }
        else
        {
            GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetSelectNotActiveOrSelectedSprite(charObj.character.Name);
        }

    }

    public void ChangeToSelectedSprite()
    {
        if (characterObject.character.Name.Contains("default"))
        {
            string n = characterObject.character.Name;
            int lastIndex = n.LastIndexOf("_", System.StringComparison.Ordinal);
            GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetSelectedSprite(n.Substring(0, lastIndex));
        }
        else
        {
            GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetSelectedSprite(characterObject.character.Name);
        }
    }

    public void ChangeToEquippedSprite()
    {
        if (characterObject.character.Name.Contains("default"))
        {
            string n = characterObject.character.Name;
            int lastIndex = n.LastIndexOf("_", System.StringComparison.Ordinal);
            GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetEquippedSprite(n.Substring(0, lastIndex));
        }
        else
        {
            GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetEquippedSprite(characterObject.character.Name);
        }
    }

    /// <summary>
    /// Returns to the normal sprite when selection or equipping moves to another button.
    /// </summary>
    public void ResetSprite()
    {
        if (characterObject.character.Name.Contains("default"))
        {
            string n = characterObject.character.Name;
            int lastIndex = n.LastIndexOf("_", System.StringComparison.Ordinal);
            GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetSelectNotActiveOrSelectedSprite(n.Substring(0, lastIndex));
        }
        else
        {
            GetComponent<Image>().sprite = MoreMountains.Tools.Singleton<CharactersController>.Instance.GetSelectNotActiveOrSelectedSprite(characterObject.character.Name);
        }
        // Resets the tint to opaque white, clearing the black tint CharactersSelectController
        // gives characters that cannot be used.
        GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }

    private void OnButtonClick()
    {
        selectController.SelectCharacter(gameObject);
    }
}
