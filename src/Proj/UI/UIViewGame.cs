/*
 * Runs the in-game overlay: it reacts to EventCenter events to show the level label, coin counter,
 * hint prompt and reward-video button, and it steps between levels. Level steps change
 * DataManager.currentLevelIndex, a 1-based index within DataManager.currentGameChapter, then
 * reload the chapter's scene or open the store scene once the chapter runs out of levels. The last
 * layer state from ShowOperLayer is kept so hint requests act only while an answer is awaited.
 * Awake and OnDestroy add and remove the same six listeners.
 */
using Game.Base;
using Game.Proj.Manager;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Game.Proj.Data;
using Game.Proj.Game;

namespace Game.Proj.UI
{
    public class UIViewGame : MonoBehaviour
    {
        /// <summary>
        /// Shows "chapter-level"; its first child, if there is one, holds the "LevelLock" animation
        /// played when a level step is refused.
        /// </summary>
        public Text levelText;
        public GameObject middleOperation;
        public GameObject resetButton;
        public GameObject nextButton;

        public Text gameResultText;

        /// <summary>
        /// Holds the coin count as plain digits; RefreshCoin parses it back to work out how much
        /// the count changed.
        /// </summary>
        public Text m_coinText;
        public Text m_coinNeed;

        /// <summary>
        /// Shown in place of the coin count once everything has been bought.
        /// </summary>
        public GameObject m_coinEndless;
        /// <summary>
        /// Shows the signed coin change, for example "+30", with its "coinchange" animation.
        /// </summary>
        public GameObject m_coinAdd;
        /// <summary>
        /// Shown with the "lesskey" message when a hint is requested but none can be used.
        /// </summary>
        public GameObject m_keyLess;
        public GameObject m_videoObj;
        /// <summary>
        /// Hidden on Android in Init.
        /// </summary>
        public GameObject m_Buy;

        /// <summary>
        /// Last layer state received by ShowOperLayer; the CheckHint branch acts only while it is
        /// eTranWaiteAnswer.
        /// </summary>
        private GameTranLayerState m_gameState;
        protected virtual void Awake()
        {
            EventCenter.AddListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.AddListener<GameTranLayerState>((int)EventDefine.EventShowOperLayer, ShowOperLayer);
            EventCenter.AddListener((int)EventDefine.EventGameNext, GameNextLevel);
            EventCenter.AddListener((int)EventDefine.EventGameLast, GameLastLevel);
            EventCenter.AddListener((int)EventDefine.EventRefreshCoin, RefreshCoin);
            EventCenter.AddListener((int)EventDefine.EventRewardVideoOn, RefreshVideoUI);

        }
        protected virtual void OnDestroy()
        {
            Debug.Log("UIViewGame1 OnDestroy......");
            EventCenter.RemoveListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.RemoveListener<GameTranLayerState>((int)EventDefine.EventShowOperLayer, ShowOperLayer);
            EventCenter.RemoveListener((int)EventDefine.EventGameNext, GameNextLevel);
            EventCenter.RemoveListener((int)EventDefine.EventGameLast, GameLastLevel);
            EventCenter.RemoveListener((int)EventDefine.EventRefreshCoin, RefreshCoin);
            EventCenter.RemoveListener((int)EventDefine.EventRewardVideoOn, RefreshVideoUI);
        }
        // Use this for initialization
        protected virtual void Start()
        {
            Init();
        }
        protected virtual void Init()
        {
            InitHint();
            if(Application.platform == RuntimePlatform.Android)
            {
                m_Buy?.SetActive(false);
            }
        }
        /// <summary>
        /// Reached through EventShowOperLayer. It always records the state, but only
        /// eTranWaiteAnswer refreshes the label, hides the middle operation area, updates the video
        /// button and triggers the game-enter animation.
        /// </summary>
        public virtual void ShowOperLayer(GameTranLayerState gameTranLayerState)
        {
            m_gameState = gameTranLayerState;
            if (gameTranLayerState == GameTranLayerState.eTranWaiteAnswer)
            {
                ShowLevelIndex();
                if (middleOperation)
                {
                    middleOperation.SetActive(false);
                }
                RefreshVideoUI();
                EventCenter.Broadcast<AnimationGroup>((int)EventDefine.EventAnimationGroup, AnimationGroup.GameEnter);
            }
        }
        /// <summary>
        /// Steps back one level. Level 1 is the lowest, so from level 1 the index would become 0,
        /// and the "Coin" sound and lock animation play instead of a load.
        /// </summary>
        private void GameLastLevel()
        {
            Debug.Log("UIViewGame1 GameLastLevel......");
            GameChapter gameChapter = DataManager.GetInstance().currentGameChapter;
            int currentLevelIndex = DataManager.GetInstance().currentLevelIndex;
            currentLevelIndex--;
            if (currentLevelIndex > 0)
            {
                string sceneName = gameChapter.gameScene;
                DataManager.GetInstance().currentLevelIndex = currentLevelIndex;
                DoLoadNext(sceneName);
            }
            else
            {
                if (levelText.transform.childCount > 0)
                {
                    Singleton<SoundManager>.instance.PlaySound("Coin");
                    levelText.transform.GetChild(0).GetComponent<Animation>().Play("LevelLock");
                }
            }
        }
        /// <summary>
        /// Steps forward one level, at most one past the best passed level: with best 5, going from
        /// 5 to 6 loads, while going from 6 to 7 is refused with the lock animation.
        /// </summary>
        private void GameNextLevel()
        {
            Debug.Log("UIViewGame1 GameNextLevel......");
            GameChapter gameChapter = DataManager.GetInstance().currentGameChapter;
            int currentLevelIndex = DataManager.GetInstance().currentLevelIndex;
            currentLevelIndex++;
            int maxPassLevel = GameSaveDataManager.GetInstance().getMaxPassLevel(gameChapter);
            Debug.Log("UIViewGame1 GameNextLevel nextLevel:" + currentLevelIndex.ToString() + " maxPassLevel:" + maxPassLevel.ToString());
            if (currentLevelIndex > maxPassLevel + 1)
            {
                if (levelText.transform.childCount > 0)
                {
                    Singleton<SoundManager>.instance.PlaySound("Coin");
                    levelText.transform.GetChild(0).GetComponent<Animation>().Play("LevelLock");
                }
                return;
            }
            // Past the chapter's last level the store scene opens instead: in a 30-level chapter,
            // stepping from 30 to 31 leaves the chapter.
            if (gameChapter.chapterLevelCnt >= currentLevelIndex)
            {
                string sceneName = gameChapter.gameScene;
                DataManager.GetInstance().currentLevelIndex = currentLevelIndex;
                if (Singleton<ReviewHelper>.instance)
                {
                    Singleton<ReviewHelper>.instance.DoReview(true);
                }
                DoLoadNext(sceneName);
            }
            else
            {
                Singleton<SceneController>.instance.DirectLoadStoreScene();
            }
        }

        /// <summary>
        /// Virtual so subclasses can change how the next level's scene is loaded; here the second
        /// argument is false, where the menu's RightMenuEvent passes true.
        /// </summary>
        protected virtual void DoLoadNext(string sceneName)
        {
            Singleton<SceneController>.instance.DirectLoadScene(sceneName, false);
        }
        /// <summary>
        /// Builds "chapter-level" from the chapter id's last two digits: chapter 102 at level 7
        /// shows "2-7". For endless chapters the label is set and then hidden.
        /// </summary>
        private void ShowLevelIndex()
        {
            if (levelText)
            {
                int chapterId = DataManager.GetInstance().currentGameChapter.chapterId;
                string infoStr = string.Format("{0}", chapterId % 100);
                infoStr += "-";
                int chapterLevelIndex = DataManager.GetInstance().currentLevelIndex;
                infoStr += string.Format("{0}", chapterLevelIndex);
                levelText.text = infoStr;
            }
            if(DataManager.GetInstance().currentGameChapter.chapterLevelType == LevelType.Endless)
            {
                levelText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Dispatches overlay button actions received through EventCommon; any other value only
        /// produces the log line.
        /// </summary>
        public void CommonEvent(CommonEventEnum eventType)
        {
            Debug.Log("UIViewGame1 CommonEvent:" + eventType.ToString());
            if (eventType == CommonEventEnum.GameToMenu)
            {
                Singleton<SceneController>.instance.DirectLoadStoreScene();
            }
            else if(eventType == CommonEventEnum.PlayRewardVideo)
            {
                //广告
                Singleton<GameAdHelper>.instance.PlayRewardVideo();
            }
            else if (eventType == CommonEventEnum.Share)
            {
                if (Singleton<ShareHelper>.instance)
                {
                    // The game reset event is raised before the screenshot is shared; iPhone uses
                    // ShareScreenShoot with 0.5, every other platform the Android share call.
                    EventCenter.Broadcast((int)EventDefine.EventGameReset);
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        Singleton<ShareHelper>.instance.ShareScreenShoot(0.5f);
                    }
                    else
                    {
                        Singleton<ShareHelper>.instance.ShareAndroidScreenshot();
                    }
                }
            }
            else if(eventType == CommonEventEnum.CheckHint)
            {
                
                // Hints are handled only while an answer is awaited; in any other state the
                // request does nothing.
                if (m_gameState == GameTranLayerState.eTranWaiteAnswer)
                {
                    // When a hint can be used, event 606 is raised and the method returns, so the
                    // delayed video below runs only after a refused hint.
                    if(DataManager.GetInstance().canHint())
                    {
                        EventCenter.Broadcast(606);
                        return;
                    }
                    else
                    {
                        if(m_keyLess)
                        {
                            Text tips = m_keyLess.GetComponentInChildren<Text>();
                            LanguageParam info = Singleton<LanguageInfo>.instance.getInfo("lesskey");
                            if (info != null)
                            {
                                // The "lesskey" text is a format string filled with the game's
                                // hint cost; a positive font size from the same entry overrides
                                // the label's size.
                                tips.text = string.Format(info.value, DataManager.GetInstance().currentGameInfomation.hintCoin);
                                if (info.fontSize > 0)
                                {
                                    tips.fontSize = info.fontSize;
                                }
                            }
                            // Stopping first makes the animation restart even if it is still
                            // playing.
                            m_keyLess.GetComponent<Animation>().Stop();
                            m_keyLess.GetComponent<Animation>().Play("keyless");
                            Singleton<SoundManager>.instance.PlaySound("Coin");
                        }
                    }
                    // With hintOnce set, a reward video starts one second after the refused hint.
                    if(DataManager.GetInstance().currentGameInfomation.hintOnce)
                    {
                        StartCoroutine(PlayVideoDelay(1.0f));
                    }
                }
                                          
            }
            else if (eventType == CommonEventEnum.Buy)
            {
                Singleton<BuyHelper>.instance.BuyIap("skipall", "2");
            }
        }

        /// <summary>
        /// Shows the current coin count and the hint cost from the current game's data.
        /// </summary>
        private void InitHint()
        {
            RefreshCoin();
            if (m_coinNeed)
            {
                GameInfomation gameInfo = DataManager.GetInstance().currentGameInfomation;
                m_coinNeed.text = string.Format("{0}", gameInfo.hintCoin);
            }
        }

        /// <summary>
        /// Updates the coin label and, after the first fill, shows the signed change. The old value
        /// is parsed from the label itself: 50 to 80 shows "+30", 80 to 60 shows "-20", and no
        /// change shows nothing.
        /// </summary>
        protected virtual void RefreshCoin()
        {
            // Once everything is bought, the endless icon replaces the count and no change is
            // shown.
            if(Singleton<BuyHelper>.instance.IsBuyAll())
            {
                m_coinText.gameObject.SetActive(false);
                m_coinEndless.SetActive(true);
                return;
            }
            m_coinText.gameObject.SetActive(true);
            m_coinEndless.SetActive(false);
            if (m_coinText)
            {
                int oldCoin = 0;
                if (m_coinText.text.Length > 0)
                {
                    oldCoin = int.Parse(m_coinText.text);
                }
                int coin = DataManager.GetInstance().getCoin();
                if (m_coinText)
                {
                    // An empty label means this is the first fill, which sets the count without a
                    // change animation.
                    if (m_coinText.text.Length <= 0)
                    {
                        m_coinText.text = string.Format("{0}", coin);
                        return;
                    }
                    else
                    {
                        m_coinText.text = string.Format("{0}", coin);
                    }
                }
                if (m_coinAdd != null)
                {
                    int change = coin - oldCoin;
                    if (change > 0)
                    {
                        m_coinAdd.GetComponent<Animation>().Stop();
                        m_coinAdd.GetComponent<Animation>().Play("coinchange");
                        m_coinAdd.GetComponent<Text>().text = string.Format("+{0}", change);
                    }
                    else if (change < 0)
                    {
                        m_coinAdd.GetComponent<Animation>().Stop();
                        m_coinAdd.GetComponent<Animation>().Play("coinchange");
                        m_coinAdd.GetComponent<Text>().text = string.Format("{0}", change);
                    }
                }
            }
        }

        /// <summary>
        /// The video button's visibility follows the ad helper's CanShowRewardButton result.
        /// </summary>
        protected virtual void RefreshVideoUI()
        {
            if(m_videoObj)
            {
                m_videoObj.SetActive(Singleton<GameAdHelper>.instance.CanShowRewardButton());
            }
        }

        /// <summary>
        /// Plays a reward video after the given number of seconds; as a coroutine on this
        /// component, it runs only while this object stays active.
        /// </summary>
        private IEnumerator PlayVideoDelay(float time)
        {
            yield return new WaitForSeconds(time);
            Debug.Log("UIViewGame PlayVideoDelay......");
            Singleton<GameAdHelper>.instance.PlayRewardVideo();
        }

        public void UpdateAdDelay(AdParam adParam, float delayTime)
        {
            StartCoroutine(UpdateAd(adParam, delayTime));
        }
        /// <summary>
        /// Picks the chapter's winAdParam for eGameAdWin and its failAdParam for eGameAdFail; any
        /// other case, or no current chapter, gives 0. Nothing is sent when the ad helper singleton
        /// is missing.
        /// </summary>
        private IEnumerator UpdateAd(AdParam adParam, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            if (Singleton<GameAdHelper>.instance)
            {
                GameChapter gameChapter = DataManager.GetInstance().currentGameChapter;
                float showX = 0;
                if (gameChapter != null && adParam == AdParam.eGameAdWin)
                {
                    showX = gameChapter.winAdParam;
                }
                if(gameChapter != null && adParam == AdParam.eGameAdFail)
                {
                    showX = gameChapter.failAdParam;
                }
                Singleton<GameAdHelper>.instance.AdParamUpdate(adParam, showX);
            }
        }
    }
}
