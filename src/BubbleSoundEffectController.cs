/*
 * Plays one of two assigned clips through the shared SoundsController singleton when its public
 * methods are called.
 */
using UnityEngine;

public class BubbleSoundEffectController : MonoBehaviour
{
    public AudioClip smallSound, longSound;

    public void PlaySmallSound() {
        MoreMountains.Tools.Singleton<SoundsController>.Instance.PlaySoundEffect(smallSound);
    }

    public void PlayLongSound() {
        MoreMountains.Tools.Singleton<SoundsController>.Instance.PlaySoundEffect(longSound);
    }
}
