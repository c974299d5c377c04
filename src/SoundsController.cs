using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

/// <summary>
/// Scene singleton holding the sound-effects AudioSource; it applies the stored volume levels at
/// startup and plays one-shot clips.
/// </summary>
public class SoundsController : Singleton<SoundsController>
{

    public AudioSource audioPlayer;
    public SoundsController instance;

    void OnEnable()
    {
        audioPlayer = GetComponent<AudioSource>();
        if (Singleton<PlayerInformation>.Instance.settings != null)
        {
            audioPlayer.volume = Singleton<PlayerInformation>.Instance.settings.SFXLevel;
        }
    }

    // Use this for initialization
    public void Start()
    {
        if (Singleton<PlayerInformation>.Instance.settings != null)
        {
            // Start also sets the music volume and stores it under "Volume", matching what the
            // settings slider writes.
            PersistentSingleton<MusicController>.Instance.audioPlayer.volume = Singleton<PlayerInformation>.Instance.settings.AudioLevel;
            audioPlayer.volume = Singleton<PlayerInformation>.Instance.settings.SFXLevel;
            PlayerPrefs.SetFloat("Volume", Singleton<PlayerInformation>.Instance.settings.AudioLevel);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlaySoundEffect(AudioClip sfx) {
		// Clips are skipped entirely at zero volume.
		if (audioPlayer.volume > 0) {
            audioPlayer.PlayOneShot(sfx);
		}
    }

}
