/*
 * Shows the available characters two at a time, as a left page and a right page, and moves through
 * them in steps of two. On enable it copies the character list, rebuilds both pages from the
 * prefab to show the first two characters, and resets the index. The arrow buttons then reuse
 * those two page objects and call SetupPage with new characters. leftPageCharacterIndex holds the
 * left page's list index and is always even.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterPageController : MonoBehaviour
{
    public Transform leftPageLocation, rightPageLocation;
    public Button leftPageButton, rightPageButton;
    public GameObject singlePagePrefab;

    private int leftPageCharacterIndex;
    private List<CharacterObject> localCharacters;


    private void OnEnable()
    {
        //Copy the list of characters
        localCharacters = new List<CharacterObject>(MoreMountains.Tools.Singleton<CharactersController>.Instance.availableCharacters);

        foreach (Transform child in leftPageLocation)
            Destroy(child.gameObject);

        //Left Page
        GameObject leftPage = Instantiate(singlePagePrefab);
        leftPage.transform.SetParent(leftPageLocation);
        leftPage.transform.localPosition = Vector3.zero;
        leftPage.transform.localScale = Vector3.one;
        // This needs at least two characters; with fewer, these index reads throw.
        leftPage.GetComponent<CharacterSinglePageController>().SetupPage(localCharacters[0]);

        foreach (Transform child in rightPageLocation)
            Destroy(child.gameObject);

        //RightPage
        GameObject rightPage = Instantiate(singlePagePrefab);
        rightPage.transform.SetParent(rightPageLocation);
        rightPage.transform.localPosition = Vector3.zero;
        rightPage.transform.localScale = Vector3.one;
        rightPage.GetComponent<CharacterSinglePageController>().SetupPage(localCharacters[1]);

        //Reset index
        leftPageCharacterIndex = 0;

        //Button Control
        leftPageButton.onClick.RemoveAllListeners();
        rightPageButton.onClick.RemoveAllListeners();

        leftPageButton.onClick.AddListener(() => ToLastPage());
        rightPageButton.onClick.AddListener(() => ToNextPage());

        leftPageButton.gameObject.SetActive(false);

        // The next arrow shows only if a character exists beyond the right page; for example, with
        // 5 characters, index 0 gives 2 < 5, so it shows.
        if (leftPageCharacterIndex + 2 < localCharacters.Count)
            rightPageButton.gameObject.SetActive(true);
        else
            rightPageButton.gameObject.SetActive(false);

        rightPageLocation.gameObject.SetActive(true);

    }

    public void ToNextPage()
    {
        if (leftPageCharacterIndex + 2 < localCharacters.Count)
        {
            //Update the Left Side
            leftPageLocation.GetComponentInChildren<CharacterSinglePageController>().SetupPage(localCharacters[leftPageCharacterIndex + 2]);

            //Update the Right Side if it exists
            if (leftPageCharacterIndex + 2 == localCharacters.Count - 1)
            {
                rightPageLocation.gameObject.SetActive(false);
            }
            else
            {
                rightPageLocation.GetComponentInChildren<CharacterSinglePageController>().SetupPage(localCharacters[leftPageCharacterIndex + 3]);
                rightPageLocation.gameObject.SetActive(true);
            }

            // The index moves only after both sides have used the old value as their base.
            leftPageCharacterIndex += 2;

            if (leftPageCharacterIndex + 2 < localCharacters.Count)
                rightPageButton.gameObject.SetActive(true);
            else
                rightPageButton.gameObject.SetActive(false);

            leftPageButton.gameObject.SetActive(true);
        }
    }

    public void ToLastPage()
    {
        // Going back always lands on a full pair, so the right page and next arrow are restored
        // before the check.
        rightPageLocation.gameObject.SetActive(true);
        rightPageButton.gameObject.SetActive(true);
        if (leftPageCharacterIndex > 0)
        {
            //Update the Left Side
            leftPageLocation.GetComponentInChildren<CharacterSinglePageController>().SetupPage(localCharacters[leftPageCharacterIndex - 2]);

            //Update the Right Side if it exists
            rightPageLocation.GetComponentInChildren<CharacterSinglePageController>().SetupPage(localCharacters[leftPageCharacterIndex - 1]);
            leftPageCharacterIndex -= 2;

            if (leftPageCharacterIndex > 0)
                leftPageButton.gameObject.SetActive(true);
            else
                leftPageButton.gameObject.SetActive(false);

        }
    }
}
