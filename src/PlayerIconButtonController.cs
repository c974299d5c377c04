/*
 * Represents one selectable icon in the icon list. SetupIconButton gives it a sprite and icon
 * data, and Start hooks up its button so a click passes this GameObject to the parent
 * PlayerIconsListController's SelectNewIcon.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerIconButtonController : MonoBehaviour
{
    public Image iconImage;

    public Image borderImage;

    public PlayerIcon icon;

    public Button iconButton;

    PlayerIconsListController iconsListController;

    public void SetupIconButton(PlayerIconObject pIcon)
    {
        iconImage.sprite = pIcon.playerIconSprite;
        icon = pIcon.icon;
    }

    // Start is called before the first frame update
    public void Start()
    {
        // Start runs after the list controller has parented the new button in the same frame, so
        // the parent lookup finds it.
        iconsListController = GetComponentInParent<PlayerIconsListController>();

        iconButton = GetComponentInChildren<Button>();
        iconButton.onClick.AddListener(OnButtonClick);
    }

    void OnButtonClick()
    {
        iconsListController.SelectNewIcon(gameObject);
    }
}
