/*
 * On enable, shows the player's name, level and current icon from PlayerInformation. Then, when a
 * LoadUI is assigned, it spawns the tutorial unless the TutorialComplete preference is 1.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class PlayerUIController : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI levelText;
    public Image playerIcon;
    public LoadUI spawnController;

    void OnEnable()
    {
        SetupTexts();

        if (spawnController == null) { return; }

        // GetInt returns 0 for a missing key, so the tutorial spawns on every enable until the
        // preference is set to 1.
        int tutorialComplete = PlayerPrefs.GetInt("TutorialComplete");

        if (tutorialComplete != 1)
        {
            spawnController.SpawnTutorial();
        }
    }

    //Spawns in the player's profile information
    void SetupTexts()
    {
        nameText.text = PlayerInformation.Instance.player.UserName;
        // For level 1234 this shows "Level 1,234" under an English culture.
        levelText.text = "Level " + PlayerInformation.Instance.player.Level.ToString("N0");

        playerIcon.sprite = PlayerIconsController.Instance.GetSpriteByID(PlayerInformation.Instance.icons.CurrentIconID);
    }
}
