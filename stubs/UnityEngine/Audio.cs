// Stand-in for the Unity engine's audio, written for this project: there is no sound device, so sources only check their input.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
        }
    }
}
