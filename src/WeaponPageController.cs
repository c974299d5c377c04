/*
 * Shows the available bullets as a two-page spread with previous and next buttons. OnEnable copies
 * the bullet list, rebuilds one page instance under each location and shows items 0 and 1.
 * ToNextPage and ToLastPage then step leftPageWeaponIndex by two and reuse those page instances.
 * The right page is hidden when a spread has only one item, and each button is toggled by whether
 * a further spread exists.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponPageController : MonoBehaviour
{
    public Transform leftPageLocation;
    public Transform rightPageLocation;
    public Button leftPageButton;
    public Button rightPageButton;

    /// <summary>
    /// A fresh copy is taken each time the object is enabled. leftPageWeaponIndex indexes into it
    /// and is always even.
    /// </summary>
    List<PlayerBulletObject> localWeapons;
    int leftPageWeaponIndex;
    public GameObject singlePagePrefab;

    private void OnEnable()
    {
        localWeapons = new List<PlayerBulletObject>(Singleton<PlayerBulletsController>.Instance.availableBullets);

        foreach(Transform child in leftPageLocation)
        {
            Destroy(child.gameObject);
        }
        GameObject leftPage = Instantiate(singlePagePrefab);
        leftPage.transform.SetParent(leftPageLocation);
        leftPage.transform.localPosition = Vector3.zero;
        leftPage.transform.localScale = Vector3.one;
        // The list needs at least two entries, since items 0 and 1 are indexed without a count
        // check.
        leftPage.GetComponent<WeaponSinglePageController>().SetupPage(localWeapons[0]);
        foreach (Transform child in rightPageLocation)
        {
            Destroy(child.gameObject);
        }
        GameObject rightPage = Instantiate(singlePagePrefab);
        rightPage.transform.SetParent(rightPageLocation);
        rightPage.transform.localPosition = Vector3.zero;
        rightPage.transform.localScale = Vector3.one;
        rightPage.GetComponent<WeaponSinglePageController>().SetupPage(localWeapons[1]);

        leftPageWeaponIndex = 0;

        // Clearing first keeps repeated enables from adding a second listener for each click.
        leftPageButton.onClick.RemoveAllListeners();
        rightPageButton.onClick.RemoveAllListeners();

        leftPageButton.onClick.AddListener(() => { ToLastPage(); });
        rightPageButton.onClick.AddListener(() => { ToNextPage(); });

        leftPageButton.gameObject.SetActive(false);
        rightPageLocation.gameObject.SetActive(true);
        if (leftPageWeaponIndex + 2 < localWeapons.Count)
            rightPageButton.gameObject.SetActive(true);
        else
            rightPageButton.gameObject.SetActive(false);
    }

    public void ToNextPage()
    {
        if (leftPageWeaponIndex + 2 < localWeapons.Count)
        {
            leftPageLocation.GetComponentInChildren<WeaponSinglePageController>().SetupPage(localWeapons[leftPageWeaponIndex + 2]);
            // With five items, moving on from index 2 puts item 4 on the left. Since 4 equals
            // Count - 1, the right page is hidden.
            if (leftPageWeaponIndex + 2 == localWeapons.Count - 1)
            {
                rightPageLocation.gameObject.SetActive(false);
            }
            else
            {
                rightPageLocation.GetComponentInChildren<WeaponSinglePageController>().SetupPage(localWeapons[leftPageWeaponIndex + 3]);
                rightPageLocation.gameObject.SetActive(true);
            }
            leftPageWeaponIndex += 2;

            if (leftPageWeaponIndex + 2 < localWeapons.Count)
                rightPageButton.gameObject.SetActive(true);
            else
                rightPageButton.gameObject.SetActive(false);

            leftPageButton.gameObject.SetActive(true);
        }
    }

    public void ToLastPage()
    {
        rightPageLocation.gameObject.SetActive(true);
        // Going back always leaves a later spread, so the next button can be shown without a
        // check.
        rightPageButton.gameObject.SetActive(true);

        if (leftPageWeaponIndex > 0)
        {
            leftPageLocation.GetComponentInChildren<WeaponSinglePageController>().SetupPage(localWeapons[leftPageWeaponIndex - 2]);
            rightPageLocation.GetComponentInChildren<WeaponSinglePageController>().SetupPage(localWeapons[leftPageWeaponIndex - 1]);
            leftPageWeaponIndex -= 2;
            // The previous button stays only while an earlier spread exists. For example, index 2
            // becomes 0 and the button is hidden.
            if (leftPageWeaponIndex > 0)
                leftPageButton.gameObject.SetActive(true);
            else
                leftPageButton.gameObject.SetActive(false);
        }
    }
}
