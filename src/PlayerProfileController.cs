/*
 * Fills the player profile panel from PlayerInformation each time the panel is enabled, and opens
 * or closes it in place of the main player UI. Opening is refused while the map is being dragged.
 * Map dragging is turned off while the panel is shown and turned back on at exit.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfileController : MonoBehaviour
{
    public Image iconImage;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI enemiesText;
    public TextMeshProUGUI gearsText;
    public TextMeshProUGUI expText;
    public Image expBarFilling;
    public Image levelFrame;
    public TextMeshProUGUI levelText;
    public GameObject playerUI;

    public List<Sprite> levelupBarFrames;

    private void OnEnable()
    {
        Player player = Singleton<PlayerInformation>.Instance.player;

        nameText.text = player.UserName;
        // "N0" prints whole numbers with group separators, for example 12345 as "12,345" in an
        // English culture.
        enemiesText.text = player.TotalKills.ToString("N0");
        gearsText.text = player.Gears.ToString("N0");
        iconImage.sprite = Singleton<PlayerIconsController>.Instance.GetSpriteByID(Singleton<PlayerInformation>.Instance.icons.CurrentIconID);

        int levelupExp = Singleton<LevelUpController>.Instance.GetNextLevelUpExpByLevel(player.Level);
        // The float cast keeps the division fractional, so 250 experience of a 1000 requirement
        // fills 0.25.
        expBarFilling.fillAmount = (float)player.Experience / levelupExp;
        expText.text = player.Experience.ToString("N0") + "/" + levelupExp.ToString("N0");

        levelText.text = player.Level.ToString("N0");

        // Levels 1 to 9, 10 to 19 and 20 to 29 pick frames 0, 1 and 2 with matching text colours;
        // other levels keep the frame and colour already set.
        if (player.Level >= 1 && player.Level < 10)
        {
            levelFrame.sprite = levelupBarFrames[0];
            levelText.color = new Color32(135, 86, 61, 255);
        }
        else if (player.Level >= 10 && player.Level < 20)
        {
            levelFrame.sprite = levelupBarFrames[1];
            levelText.color = new Color32(74, 88, 96, 255);
        }
        else if(player.Level >= 20 && player.Level < 30)
        {
            levelFrame.sprite = levelupBarFrames[2];
            levelText.color = new Color32(144, 106, 48, 255);
        }
    }

    public void RegisterButton()
    {
        FindObjectOfType<LoadUI>().SpawnRegisterMenu();
    }

    public void PlayerProfileClick()
    {
        if(Singleton<MapClickAndDrag>.Instance.isDragging == false)
        {
            this.gameObject.SetActive(true);
            playerUI.SetActive(false);
            Singleton<MapClickAndDrag>.Instance.isDragAvail = false;
        }
    }

    public void PlayerProfileExit()
    {
        this.gameObject.SetActive(false);
        playerUI.SetActive(true);
        Singleton<MapClickAndDrag>.Instance.isDragAvail = true;
    }
}
