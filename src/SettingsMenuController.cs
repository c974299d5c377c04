/*
 * Settings screen that copies the loaded player settings into two toggle buttons and two volume
 * sliders, and writes changes back to those settings, the live audio sources and the camera image
 * effects. OnEnable sets the controls from the shared settings and finds the effects camera; the
 * public Check methods are the UI callbacks. Each toggle flips its stored flag, switches the
 * camera effects, swaps the button sprite and plays a click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class SettingsMenuController : MonoBehaviour {

    /// <summary>
    /// Looked up by name on each enable; when it isn't found, the toggles still swap the sprite but
    /// leave the effects and the stored flag unchanged.
    /// </summary>
    private GameObject UICamera;
    public AudioClip toggleClick;

    public Button filtersButton;
    public Button bwButton;
    public Slider musicSlider;
    public Slider soundsSlider;
    public Sprite toggleOn;
    public Sprite toggleOff;

    void OnEnable()
    {
        // Settings stay null until a login fills them, so in that case the controls keep their
        // scene values.
        if (Singleton<PlayerInformation>.Instance.settings != null)
        {
            CheckFilterToggleSprite(Singleton<PlayerInformation>.Instance.settings.FiltersEnabled);
            CheckBWToggleSprite(Singleton<PlayerInformation>.Instance.settings.BWEnabled);

            // Setting a slider value fires its change callback when the value differs, which
            // reaches CheckMusicToggle or CheckSoundsToggle with the same level.
            musicSlider.value = Singleton<PlayerInformation>.Instance.settings.AudioLevel;
            soundsSlider.value = Singleton<PlayerInformation>.Instance.settings.SFXLevel;
        }

        UICamera = GameObject.Find("UICamera");
    }

    /// <summary>
    /// Music slider callback: stores the level in settings, keeps a copy in PlayerPrefs under
    /// "Volume" and applies it to the music source at once.
    /// </summary>
    public void CheckMusicToggle(float value)
    {
        if (Singleton<PlayerInformation>.Instance.settings != null)
        {
            Singleton<PlayerInformation>.Instance.settings.AudioLevel = value;
            PlayerPrefs.SetFloat("Volume", Singleton<PlayerInformation>.Instance.settings.AudioLevel);

            PersistentSingleton<MusicController>.Instance.audioPlayer.volume = value;
        }
    }

    /// <summary>
    /// Sound slider callback: updates only the in-memory SFX level and the effects source; at 0,
    /// PlaySoundEffect skips clips.
    /// </summary>
    public void CheckSoundsToggle(float value)
    {
        if (Singleton<PlayerInformation>.Instance.settings != null)
        {
            Singleton<PlayerInformation>.Instance.settings.SFXLevel = value;
            Singleton<SoundsController>.Instance.audioPlayer.volume = value;
        }
    }

    public void CheckFiltersToggle()
    {
        // The new state is the inverse of the stored flag; with no settings it stays false, so a
        // click then turns the filters off.
        bool currentlyToggled = false;
        if (Singleton<PlayerInformation>.Instance.settings != null)
        {
			currentlyToggled = !Singleton<PlayerInformation>.Instance.settings.FiltersEnabled;
        }

        if (currentlyToggled)
        {
            if (UICamera != null) {
                UICamera.GetComponent<NoiseAndScratches>().enabled = true;
                UICamera.GetComponent<BlurOptimized>().enabled = true;
                if (Singleton<PlayerInformation>.Instance.settings != null)
                {
                    Singleton<PlayerInformation>.Instance.settings.FiltersEnabled = true;
                }
            }
        }
        else {
            if (UICamera != null) {
                UICamera.GetComponent<NoiseAndScratches>().enabled = false;
                UICamera.GetComponent<BlurOptimized>().enabled = false;
                if (Singleton<PlayerInformation>.Instance.settings != null)
                {
                    Singleton<PlayerInformation>.Instance.settings.FiltersEnabled = false;
                }
            }
        }

        // The sprite follows the requested state even when the camera was missing.
        CheckFilterToggleSprite(currentlyToggled);

        Singleton<SoundsController>.Instance.PlaySoundEffect(toggleClick);
    }

    public void CheckBWToggle()
    {
        bool currentlyToggled = false;
        if (Singleton<PlayerInformation>.Instance.settings != null)
        {
            currentlyToggled = !Singleton<PlayerInformation>.Instance.settings.BWEnabled;
        }

        if (currentlyToggled)
        {
            if (UICamera != null) {
                UICamera.GetComponent<Grayscale>().enabled = true;
                if (Singleton<PlayerInformation>.Instance.settings != null)
                {
                    Singleton<PlayerInformation>.Instance.settings.BWEnabled = true;
                }
            }
        }
        else {
            if (UICamera != null) {
                UICamera.GetComponent<Grayscale>().enabled = false;
                if (Singleton<PlayerInformation>.Instance.settings != null)
                {
                    Singleton<PlayerInformation>.Instance.settings.BWEnabled = false;
                }
            }
        }

        CheckBWToggleSprite(currentlyToggled);

        Singleton<SoundsController>.Instance.PlaySoundEffect(toggleClick);
    }

    /// <summary>
    /// On shows toggleOn and leaves the tint as it is; off shows toggleOff and resets the tint to
    /// white.
    /// </summary>
    private void CheckBWToggleSprite(bool value)
    {
        if (value) {
            bwButton.image.sprite = toggleOn;
        }
        else {
            bwButton.image.sprite = toggleOff;
            bwButton.image.color = Color.white;
        }
    }

    private void CheckFilterToggleSprite(bool value)
    {
        if (value)
        {
            filtersButton.image.sprite = toggleOn;
        }
        else
        {
            filtersButton.image.sprite = toggleOff;
            filtersButton.image.color = Color.white;
        }

    }

}
