// Stands in for the Unity engine: AudioSource, AudioListener and AudioClip (no sound device: nothing is heard).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] bool m_Mute;

        public bool mute { get { return m_Mute; } set { m_Mute = value; } }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
        }
    }

    public class AudioListener : Behaviour
    {
        // The master volume, 0 to 1.
        public static float volume { get; set; } = 1f;
    }

    public class AudioClip : Object
    {
    }
}
