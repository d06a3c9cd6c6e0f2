// Stand-in for UnityEngine.AudioSource: no sound; it keeps its settings.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float level = 1f;

        public AudioClip clip;
        public bool loop;

        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp01(value); }
        }

        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }
}
