/*
 * Builds and runs the bullet selection screen. Each enable destroys the old buttons and creates
 * one button per bullet known to the bullet controller, marking the equipped one and blacking out
 * and disabling those the player neither owns nor has equipped. Clicking a button highlights it,
 * points the preview at its bullet and rebinds the equip button to it. Equipping sets the local
 * current ID, swaps the sprites and sends the choice to the server, whose reply overwrites the
 * local ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class BulletsSelectController : MonoBehaviour
{
    public BulletPreviewController previewController;

    public GameObject bulletsPrefab;
    public GameObject lockedPrefab;

    public GameObject currentBulletFrame;
    public GameObject selectedBulletFrame;

    public Button equipButton;
    /// <summary>
    /// The button clicked last, kept so its highlight can be cleared when another button is
    /// clicked.
    /// </summary>
    private GameObject currentSelected;
    /// <summary>
    /// The button that shows the equipped sprite; it is set while the grid is built and replaced on
    /// each equip.
    /// </summary>
    private GameObject currentEquiped;


    public void OnEnable()
    {
        DeleteBullets();
        PopulateBullets();
    }

    void PopulateBullets()
    {
        List<PlayerBulletObject> bObjects = new List<PlayerBulletObject>(Singleton<PlayerBulletsController>.Instance.playerBullets);
        foreach (PlayerBulletObject bO in bObjects)
        {
            bool hasIt = false;
            bool isEquipped = false;

            GameObject g = Instantiate(bulletsPrefab);
            g.GetComponent<BulletsSelectButton>().SetupBulletsSelectButton(bO);
            g.transform.parent = this.transform;
            g.transform.localScale = Vector3.one;
            g.transform.localRotation = bulletsPrefab.transform.localRotation;

            // Ownership is a scan of the player's bullets by ID, and any match counts.
            foreach (PlayersBullet b in Singleton<PlayerInformation>.Instance.bullets.PBullets)
            {
                if (b.Bullet.PlayerBulletID == bO.bullet.PlayerBulletID)
                {
                    hasIt = true;
                }
            }
            if (bO.bullet.PlayerBulletID == Singleton<PlayerInformation>.Instance.bullets.CurrentBulletID)
            {
                g.GetComponent<BulletsSelectButton>().ChangeToEquippedSprite();
                currentEquiped = g;
                isEquipped = true;
            }
            // An equipped bullet stays clickable even if it is not in the owned list; only bullets
            // that are neither owned nor equipped are tinted black and disabled.
            if (!hasIt && !isEquipped)
            {
                g.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
                g.GetComponent<Button>().interactable = false;
            }
        }
    }

    void DeleteBullets()
    {
        foreach (Transform child in this.transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void SelectCharacter(GameObject selectedObj)
    {
        if (currentSelected != null)
        {
            BulletsSelectButton oldSelected = currentSelected.GetComponent<BulletsSelectButton>();
            // The previous pick loses its highlight unless it is the equipped bullet, which must
            // keep its equipped sprite.
            if (oldSelected.bulletObject.bullet.PlayerBulletID != Singleton<PlayerInformation>.Instance.bullets.CurrentBulletID)
            {
                oldSelected.ResetSprite();
            }
        }


        BulletsSelectButton selected = selectedObj.GetComponent<BulletsSelectButton>();
        if (selected.bulletObject.bullet.PlayerBulletID != Singleton<PlayerInformation>.Instance.bullets.CurrentBulletID)
        {
            selected.ChangeToSelectedSprite();
        }

        currentSelected = selected.gameObject;

        previewController.ChangeBulletsByID(selected.bulletObject.bullet.PlayerBulletID);

        // Clearing the old listeners means the equip button acts only on the latest pick, not on
        // every bullet clicked before it.
        equipButton.onClick.RemoveAllListeners();
        equipButton.onClick.AddListener(() => { OnEquipButton(selected); });

    }

    void OnEquipButton(BulletsSelectButton bulletSelectedButton)
    {
        // The ID is set locally before the request so the screen reflects the choice at once; the
        // callback later replaces it with the ID the server returns.
        Singleton<PlayerInformation>.Instance.bullets.CurrentBulletID = bulletSelectedButton.bulletObject.bullet.PlayerBulletID;
        currentEquiped.GetComponent<BulletsSelectButton>().ResetSprite();
        bulletSelectedButton.ChangeToEquippedSprite();
        currentEquiped = bulletSelectedButton.gameObject;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("player", Singleton<PlayerInformation>.Instance.player);
        param.Add("id", bulletSelectedButton.bulletObject.bullet.PlayerBulletID);

        StartCoroutine(Singleton<Server>.Instance.UpdatePlayerBullets(param, (int returnBullet) => {
            Singleton<PlayerInformation>.Instance.bullets.CurrentBulletID = returnBullet;
        }));
    }
}
