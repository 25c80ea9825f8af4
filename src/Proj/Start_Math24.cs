/*
 * Runs the 24-point start screen. It shows pass progress for each game, sets the sound buttons and
 * the store buttons for the platform, and answers two event streams. Common events handle rating,
 * sound on and off, purchase, restore and leaderboard. Start-menu clicks pick a game, store it in
 * DataManager as the current game, and load either the brain menu, the level list or the chapter
 * detail scene. The sound choice is kept in platform storage under SoundState, so it holds across
 * runs.
 */
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using Game.Proj.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj
{
    public class Start_Math24 : MonoBehaviour
    {
        /// <summary>
        /// A stored value of 1 means sound on; any other value means off.
        /// </summary>
        private const string Sound_Key = "SoundState";

        public Text m_text160;
        public Text m_textBrainExt;
        public Text m_text24Ext;
        public Text m_text2430;
        public Text m_text24XC;
        public GameObject m_soudnOnBtn; // on 开关按键
        public GameObject m_soudnOffBtn; // off 开关按键
        public GameObject m_iOsButtom;
        public GameObject m_AndroidButtom;

        private void Awake()
        {
            EventCenter.AddListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            // Both listeners are removed in OnDestroy, so events sent after a scene change do not
            // reach this object.
            EventCenter.AddListener<int>((int)EventDefine.EventStartGameMenu, MenuClick);
        }

        void Start()
        {
            Init();
            EventCenter.Broadcast((int)EventDefine.EventAnimationGroup, AnimationGroup.StartEnter);
        }

        void OnDestroy()
        {
            Debug.Log("Start_Math24 OnDestroy......");
            EventCenter.RemoveListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.RemoveListener<int>((int)EventDefine.EventStartGameMenu, MenuClick);
        }

        private void Init()
        {
            InitLevelInfo();
            InitSound();
            // Only Android shows the Android button group; every other platform, including the
            // editor, shows the iOS group.
            if (RuntimePlatform.Android == Application.platform)
            {
                m_AndroidButtom.SetActive(true);
                m_iOsButtom.SetActive(false);
            }
            else
            {
                m_AndroidButtom.SetActive(false);
                m_iOsButtom.SetActive(true);
            }
        }

        private void InitLevelInfo()
        {
            if (m_text160 != null)
            {
                m_text160.text = DataManager.GetInstance().getGamePassInfo(10108);
            }

            if (m_textBrainExt != null)
            {
                // The brain text sums progress over the five games 10208 to 10212, the same range
                // that BackToMain sends back to the brain menu.
                List<int> arrId = new List<int>();
                arrId.Add(10208);
                arrId.Add(10209);
                arrId.Add(10210);
                arrId.Add(10211);
                arrId.Add(10212);
                m_textBrainExt.text = DataManager.GetInstance().getGameListPassInfo(arrId);
            }

            if (m_text24Ext != null)
            {
                m_text24Ext.text = DataManager.GetInstance().getGamePassInfo(10109);
            }

            if (m_text2430 != null)
            {
                m_text2430.text = DataManager.GetInstance().getGamePassInfo(10110);
            }

            if (m_text24XC != null)
            {
                m_text24XC.text = DataManager.GetInstance().getGamePassInfo(10111);
            }
        }

        private void InitSound()
        {
            // On first run the key is created as 1, so sound starts on.
            if (!PlantformHelper.HasKey(Sound_Key))
            {
                PlantformHelper.SetInt(Sound_Key, 1);
            }

            // Both buttons are toggled so exactly one shows the current state, and the sound
            // manager, when present, is given the same state.
            if (PlantformHelper.GetInt(Sound_Key, 0) == 1)
            {
                m_soudnOnBtn.SetActive(true);
                m_soudnOffBtn.SetActive(false);
                if (Singleton<SoundManager>.instance)
                {
                    Singleton<SoundManager>.instance.SoundState(true);
                }
            }
            else
            {
                m_soudnOnBtn.SetActive(false);
                m_soudnOffBtn.SetActive(true);
                if (Singleton<SoundManager>.instance)
                {
                    Singleton<SoundManager>.instance.SoundState(false);
                }
            }
        }

        private void CommonEvent(CommonEventEnum eventType)
        {
            Debug.Log("Start_Math24 CommonEvent:" + eventType.ToString());
            switch (eventType)
            {
                case CommonEventEnum.Rate:
                    // iPhone goes through the platform bridge. Any other platform tries an Android
                    // Java helper class, and a failure there, such as on a platform without Java,
                    // is logged instead of thrown.
                    if (RuntimePlatform.IPhonePlayer == Application.platform)
                    {
                        PlantformHelper.CallPlantform("user", "appstore", "");
                    }
                    else
                    {
                        try
                        {
                            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.YYBBAHelper"))
                            {
                                jc.CallStatic("openUrl");
                            }
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log($"CommonEventEnum.Rate {e}");
                        }
                    }

                    break;
                case CommonEventEnum.SoundOff:
                    // The sound change is saved first, then InitSound rereads the stored value to
                    // update the buttons and the sound manager.
                    PlantformHelper.SetInt(Sound_Key, 0);
                    InitSound();
                    break;
                case CommonEventEnum.SoundOn:
                    PlantformHelper.SetInt(Sound_Key, 1);
                    InitSound();
                    break;
                case CommonEventEnum.Buy:
                    Singleton<BuyHelper>.instance.BuyIap("skipall", "2");
                    break;
                case CommonEventEnum.Restore:
                    PlantformHelper.CallPlantform("user", "RestoreBuy", "");
                    break;
                case CommonEventEnum.GameCenter:
                    PlantformHelper.CallPlantform("user", "leaderboard", "");
                    break;
            }
        }

        private void MenuClick(int clickMenuIndex)
        {
            Debug.Log("Start_Math24 MenuClick:" + clickMenuIndex.ToString());
            // Index 1 is the brain menu entry, not a game id.
            if (clickMenuIndex == 1)
            {
                Singleton<SceneController>.instance.DirectLoadScene("Menu_Brain_Math24", false);
            }
            else if (clickMenuIndex == 10108 ||
                     clickMenuIndex == 10110 ||
                     clickMenuIndex == 10111)
            {
                // For these three games chapter 0 becomes the current chapter and the level list
                // opens directly; Level_Math24 reads both values in Start.
                GameInfomation gameInfomation = DataManager.GetInstance().getGameInfomationById(clickMenuIndex);
                DataManager.GetInstance().currentGameInfomation = gameInfomation;
                DataManager.GetInstance().currentGameChapter = gameInfomation.getChapteById(0);
                Singleton<SceneController>.instance.DirectLoadScene("Level_Math24", false);
            }
            else
            {
                // Any other index is treated as a game id whose chapters are chosen in the detail
                // menu, so only the game is set here.
                GameInfomation gameInfomation = DataManager.GetInstance().getGameInfomationById(clickMenuIndex);
                DataManager.GetInstance().currentGameInfomation = gameInfomation;
                Singleton<SceneController>.instance.DirectLoadScene("MenuDetail_Math24", false);
            }
        }
    }
}
