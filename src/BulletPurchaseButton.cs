/*
 * Hooks a shop list button to the BulletsShopController above it: SetupBulletSelectButton stores
 * the bullet and shows its shop sprite, looked up by BulletString, and a click passes this
 * button's object to the controller's SelectCharacter.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bullet shop list button; clicking it makes the bullet shop preview this bullet.
/// </summary>
public class BulletPurchaseButton : MonoBehaviour
{
    private BulletsShopController shopController;
    private Button button;
    public PlayerBulletObject bulletObject;

    void Start()
    {
        button = GetComponent<Button>();
        shopController = transform.GetComponentInParent<BulletsShopController>();
        button.onClick.AddListener(OnButtonClick);
    }

    public void SetupBulletSelectButton(PlayerBulletObject bulletObj)
    {
        bulletObject = bulletObj;
        GetComponent<Image>().sprite = PlayerBulletsController.Instance.GetShopSpriteByName(bulletObj.bullet.BulletString);
    }

    private void OnButtonClick()
    {
        shopController.SelectCharacter(gameObject);
    }
}
