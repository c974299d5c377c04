/*
 * Rebuilds the bullet shop as child buttons of this object whenever it is enabled or UpdateList is
 * called, destroying the old children before instantiating bulletPrefab per bullet. Unowned
 * bullets come first, and the first of them gets the selection frame and drives the preview; if
 * every bullet is owned, the equipped bullet takes that lead slot. Owned bullets follow, each with
 * an ownedLabel copy. One frame object, currentBulletFrame, is moved between buttons by
 * SelectCharacter, and UpdatePreview hands this controller to the buy button so a purchase can
 * call UpdateList again.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

public class BulletsShopController : MonoBehaviour
{
    public BulletPreviewController previewController;
    public CharacterBuyButtonController buyButton;
    public GameObject bulletPrefab;
    public GameObject currentBulletFrame;
    public GameObject selectedBulletFrame;
    public GameObject ownedLabel;

    public void OnEnable()
    {
        UpdateList();
    }

    public void UpdateList()
    {
        DeleteBullets();
        PopulateBullets();
    }

    private void PopulateBullets()
    {
        // Copies the catalog, so removing owned entries leaves PlayerBulletsController's list
        // unchanged; after the loop it holds only unowned bullets.
        List<PlayerBulletObject> tempBullets = new List<PlayerBulletObject>(PlayerBulletsController.Instance.playerBullets);
        List<PlayerBulletObject> tempPlayerBullets = new List<PlayerBulletObject>();

        foreach (PlayersBullet pBullet in PlayerInformation.Instance.bullets.PBullets)
        {
            PlayerBulletObject pBulletObject = PlayerBulletsController.Instance.GetBulletObjectByID(pBullet.Bullet.PlayerBulletID);
            // Remove returns false when the owned entry's object is not in the copy, such as a
            // repeated ID whose entry was already taken, so nothing is added twice.
            if (tempBullets.Remove(pBulletObject))
            {
                tempPlayerBullets.Add(pBulletObject);
            }
        }

        bool foundCurrentBullet = false;

        foreach (PlayerBulletObject pBulletObj in tempBullets)
        {
            GameObject bul = Instantiate(bulletPrefab);
            bul.GetComponent<BulletPurchaseButton>().SetupBulletSelectButton(pBulletObj);
            // Assigning parent keeps the world transform, which is why scale and rotation are
            // reset to local values right after.
            bul.transform.parent = transform;
            bul.transform.localScale = Vector3.one;
            bul.transform.localRotation = bulletPrefab.transform.localRotation;

            // Only the first unowned bullet gets the frame and preview.
            if (!foundCurrentBullet)
            {
                currentBulletFrame = Instantiate(selectedBulletFrame);
                currentBulletFrame.transform.SetParent(bul.transform);
                currentBulletFrame.transform.localScale = selectedBulletFrame.transform.localScale;
                currentBulletFrame.transform.localRotation = selectedBulletFrame.transform.localRotation;
                currentBulletFrame.transform.localPosition = Vector3.zero;
                UpdatePreview(pBulletObj);
                foundCurrentBullet = true;
            }
        }
        // True here only when tempBullets was empty, meaning every catalog bullet is owned; the
        // equipped bullet (CurrentBulletID) then leads, framed and labelled owned.
        if (!foundCurrentBullet)
        {
            GameObject bul = Instantiate(bulletPrefab);
            PlayerBulletObject pbo = PlayerBulletsController.Instance.GetBulletObjectByID(PlayerInformation.Instance.bullets.CurrentBulletID);
            bul.GetComponent<BulletPurchaseButton>().SetupBulletSelectButton(pbo);
            bul.transform.parent = transform;
            bul.transform.localScale = Vector3.one;
            bul.transform.localRotation = bulletPrefab.transform.localRotation;

            GameObject own = Instantiate(ownedLabel);
            own.transform.SetParent(bul.transform);
            own.transform.localScale = Vector3.one;
            own.transform.localRotation = bul.transform.localRotation;

            currentBulletFrame = Instantiate(selectedBulletFrame);
            currentBulletFrame.transform.SetParent(bul.transform);
            currentBulletFrame.transform.localScale = selectedBulletFrame.transform.localScale;
            currentBulletFrame.transform.localRotation = selectedBulletFrame.transform.localRotation;
            currentBulletFrame.transform.localPosition = Vector3.zero;
            UpdatePreview(pbo);
            // Removed so the loop below does not list the equipped bullet twice.
            tempPlayerBullets.Remove(pbo);
            foundCurrentBullet = true;
        }

        foreach (PlayerBulletObject pBulletObj in tempPlayerBullets)
        {
            GameObject bul = Instantiate(bulletPrefab);
            bul.GetComponent<BulletPurchaseButton>().SetupBulletSelectButton(pBulletObj);
            bul.transform.parent = transform;
            bul.transform.localScale = Vector3.one;
            bul.transform.localRotation = bulletPrefab.transform.localRotation;

            GameObject own = Instantiate(ownedLabel);
            own.transform.SetParent(bul.transform);
            own.transform.localScale = Vector3.one;
            own.transform.localRotation = bul.transform.localRotation;
        }

    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so old buttons are still children while
    /// PopulateBullets adds new ones.
    /// </summary>
    private void DeleteBullets()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Takes a bullet button object and needs currentBulletFrame from an earlier PopulateBullets;
    /// that one frame is reparented and centred rather than recreated.
    /// </summary>
    public void SelectCharacter(GameObject selectedObj)
    {
        PlayerBulletObject bulletObject = selectedObj.GetComponent<BulletPurchaseButton>().bulletObject;
        UpdatePreview(bulletObject);
        currentBulletFrame.transform.SetParent(selectedObj.transform);
        currentBulletFrame.transform.localScale = selectedBulletFrame.transform.localScale;
        currentBulletFrame.transform.localRotation = selectedBulletFrame.transform.localRotation;
        currentBulletFrame.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The buy button checks ownership itself to show OWNED or a price.
    /// </summary>
    public void UpdatePreview(PlayerBulletObject bulletObject)
    {
        previewController.ChangeBulletsByID(bulletObject.bullet.PlayerBulletID);
        buyButton.SetupBulletSelectButton(bulletObject, this);
    }

}
