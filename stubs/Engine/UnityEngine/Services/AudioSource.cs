// Stand-in for UnityEngine.AudioSource: no sound; it keeps its settings and whether it plays.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float level = 1f;

        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool isPlaying { get; private set; }

        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp01(value); }
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
