/*
 * Represents one bullet choice in the selection grid. It holds the bullet data, swaps its Image
 * between the normal, selected and equipped sprites that the bullet controller returns for the
 * bullet's name, and forwards clicks to the BulletsSelectController above it in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;


public class BulletsSelectButton : MonoBehaviour
{
    private BulletsSelectController selectController;
    Button button;
    [HideInInspector] public PlayerBulletObject bulletObject;
    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        // The parent search runs at Start, so the button must already sit under a
        // BulletsSelectController before its first frame.
        selectController = transform.GetComponentInParent<BulletsSelectController>();
        button.onClick.AddListener(OnButtonClick);
    }

    public void SetupBulletsSelectButton(PlayerBulletObject bulletObj)
    {
        bulletObject = bulletObj;
        GetComponent<Image>().sprite = Singleton<PlayerBulletsController>.Instance.GetSelectSpriteByName(bulletObj.bullet.BulletString);
    }

    public void ChangeToSelectedSprite()
    {
        GetComponent<Image>().sprite = Singleton<PlayerBulletsController>.Instance.GetSelectedSpriteByName(bulletObject.bullet.BulletString);
    }

    public void ChangeToEquippedSprite()
    {
        GetComponent<Image>().sprite = Singleton<PlayerBulletsController>.Instance.GetEquippedSpriteByName(bulletObject.bullet.BulletString);
    }

    public void ResetSprite()
    {
        GetComponent<Image>().sprite = Singleton<PlayerBulletsController>.Instance.GetSelectSpriteByName(bulletObject.bullet.BulletString);
        // Opaque white undoes the black tint that the select controller puts on bullets the player
        // does not have.
        GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }

    void OnButtonClick()
    {
        selectController.SelectCharacter(gameObject);
    }
}
