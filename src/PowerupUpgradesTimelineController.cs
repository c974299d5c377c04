/*
 * On every enable, hides the powerup popup and starts playback of the PlayableDirector on this
 * object.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PowerupUpgradesTimelineController : MonoBehaviour
{
    private PlayableDirector playableDirector;
    public GameObject powerupPopup;

    private void OnEnable() {
        powerupPopup.SetActive(false);
        playableDirector = GetComponent<PlayableDirector>();
        playableDirector.Play();
    }
}
