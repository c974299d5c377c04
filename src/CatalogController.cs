/*
 * Switches the catalog between character, weapon and icon views by toggling the character and
 * weapon page objects. It tracks the current page so that asking for the page already shown does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatalogController : MonoBehaviour
{
    public GameObject charactersPages;
    public GameObject weaponsPages;
    public GameObject iconsPages;

    private CurrentPage currentPage;

    /// <summary>
    /// Featured is only the initial state.
    /// </summary>
    enum CurrentPage
    {
        Character,
        Weapon,
        Icon,
        Featured
    }

    void Start()
    {
        // Starting from Featured lets the first ShowCharacterPage call pass its check and actually
        // turn on the character pages.
        currentPage = CurrentPage.Featured;
        ShowCharacterPage();
    }

    public void ShowCharacterPage()
    {
        if (currentPage == CurrentPage.Character) { }
        else
        {
            weaponsPages.SetActive(false);
            charactersPages.SetActive(true);

            currentPage = CurrentPage.Character;
        }
    }

    public void ShowWeaponPage()
    {
        if (currentPage == CurrentPage.Weapon) { }
        else
        {
            weaponsPages.SetActive(true);
            charactersPages.SetActive(false);

            currentPage = CurrentPage.Weapon;
        }
    }

    public void ShowIconPage()
    {
        if (currentPage == CurrentPage.Icon) { }
        else
        {
            weaponsPages.SetActive(false);
            charactersPages.SetActive(false);

            currentPage = CurrentPage.Icon;
        }
    }
}
