// Stand-in for Unity's AudioSource and AudioClip: a played clip lasts its length (set by the host) in unscaled time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public AudioClip lastOneShot;
        bool playing;
        float startTime;

        public bool isPlaying => playing && isActiveAndEnabled && Time.unscaledTime - startTime < clip.length;

        public void Play()
        {
            playing = clip != null;
            startTime = Time.unscaledTime;
        }

        public void Pause() => playing = false;

        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
    }

    public class AudioClip : Object
    {
        public float length;
    }
}
