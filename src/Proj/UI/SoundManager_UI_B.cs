/*
 * Loads the sound effects for the game UI from the "sound" asset bundle into the shared clip
 * table, under fixed names such as Button and Coin. The base class loads its own clips first.
 */
using UnityEngine;
using Game.Proj.Manager;

namespace Game.Proj.UI
{
    public class SoundManager_UI_B : SoundManager
    {
        protected override void LoadSounds()
        {
            // Base clips load first, so this list adds to them.
            base.LoadSounds();
            AudioClip audioClip = null;
            ResManager resManager = ResManager.GetInstance();
            // All clips below come from this one bundle.
            string bunndleName = "sound";
            // 按钮
            audioClip = resManager.LoadRes<AudioClip>("button.wav", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("Button", audioClip);
            }

            // 金币
            audioClip = resManager.LoadRes<AudioClip>("coin.mp3", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("Coin", audioClip);
            }

            // 链接
            audioClip = resManager.LoadRes<AudioClip>("connect.wav", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("Connect", audioClip);
            }

            // 链接2
            audioClip = resManager.LoadRes<AudioClip>("connect2.wav", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("Connect2", audioClip);
            }

            // 失败
            audioClip = resManager.LoadRes<AudioClip>("fail.wav", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("Fail", audioClip);
            }

            // 格子
            audioClip = resManager.LoadRes<AudioClip>("grid.wav", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("Grid", audioClip);
            }

            // 跳步动的
            audioClip = resManager.LoadRes<AudioClip>("jump.wav", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("Jump", audioClip);
            }

            // 新
            audioClip = resManager.LoadRes<AudioClip>("new.mp3", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("New", audioClip);
            }

            // readyok
            audioClip = resManager.LoadRes<AudioClip>("readyok.mp3", bunndleName, 0);
            // File names mix .wav and .mp3; the table stores the key, not the file name.
            if (audioClip)
            {
                audioClips.Add("ReadyOk", audioClip);
            }

            // Right
            audioClip = resManager.LoadRes<AudioClip>("right.wav", bunndleName, 0);
            if (audioClip)
            {
                audioClips.Add("Right", audioClip);
            }

            // The bundle is unloaded only after the last load, since every load above reads from
            // it.
            resManager.UnLoadBunndle("sound", true, false);
        }
    }
}
