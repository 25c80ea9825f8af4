/*
 * Plays named audio clips through one AudioSource and persists across scene loads. Clips come from
 * a name-keyed dictionary that LoadSounds creates and empties, and m_soundOn mutes all playback.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Base;

namespace Game.Proj.Manager
{
    //声音管理，加载,播放声音
    public class SoundManager : Singleton<SoundManager>
    {
        public Dictionary<string, AudioClip> audioClips;

        public AudioSource audioSource;

        public bool loadFromAb;

        protected bool m_soundOn = true;

        protected override void Awake()
        {
            base.Awake();
            // Persisting and loading happen only when the singleton base leaves isDestory unset.
            if (!isDestory)
            {
                DontDestroyOnLoad(this);
                LoadSounds();
            }
        }

        protected virtual void LoadSounds()
        {
            if(audioClips == null)
            {
                audioClips = new Dictionary<string, AudioClip>();
            }
            audioClips.Clear();
        }

        public void PlaySound(string soundName)
        {
            if (audioClips == null || !m_soundOn)
            {
                return;
            }

            AudioClip _clip;

            // An unknown name leaves _clip null, so the sound is skipped without error.
            audioClips.TryGetValue(soundName, out _clip);

            if (_clip && audioSource)
            {
                Debug.Log("SoundManage PlaySound soundName:" + soundName);
                // PlayOneShot lets overlapping sounds share the source without cutting each other
                // off.
                audioSource.PlayOneShot(_clip);
            }
        }

        public void SoundState(bool state)
        {
            m_soundOn = state;
        }
    }
}
