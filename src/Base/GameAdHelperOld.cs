/*
 * Decides when to load and show banner, interstitial and reward-video ads by sending string
 * commands through PlantformHelper.CallPlantform. Start reads the persisted no-ad flag, builds a
 * table of cumulative score thresholds and requests the video ad. Callers report game events
 * through AdParamUpdate, which adds to a running score and then lets PlayInsterAd run at most one
 * scheduled step once the score reaches the next threshold. Watching a reward video grants a
 * credit that win and fail scores must use up before the score grows again. OpenNoAd turns ads off
 * and persists that choice.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Proj.Manager;
using Game.Proj.UI;
using UnityEngine;

namespace Game.Base
{
    //广告相关控制器
    public class GameAdHelperOld : Singleton<GameAdHelperOld>
    {
        /// <summary>
        /// When set, Start requests the banner straight away; otherwise the banner waits for
        /// LoadAdImediatry or for schedule step 2 in PlayInsterAd.
        /// </summary>
        public bool m_beginLoadBanner = false;
        [HideInInspector]
        public bool m_isRewardVideoOn = false;
        /// <summary>
        /// Cumulative thresholds filled by InitAdParam; entry i is the score m_adCurParam must
        /// reach before step i of PlayInsterAd runs.
        /// </summary>
        private List<float> m_adParamVec = null;
        /// <summary>
        /// Index of the next schedule step; PlayInsterAd advances it by one per fired step and
        /// wraps it back to 3 after the last entry.
        /// </summary>
        private int m_adParamIndex = 0;
        private int m_adParamIndexBack = 0;
        /// <summary>
        /// Credit left from watched videos; while it is above zero, win and fail events only drain
        /// it and PlayInsterAd shows nothing.
        /// </summary>
        private float m_adExtParam = 0;
        /// <summary>
        /// Running score compared with m_adParamVec; it only grows, except when LoadAdImediatry or
        /// the wrap in PlayInsterAd sets it to the third threshold.
        /// </summary>
        private float m_adCurParam = 0;
        private float m_adCurParamBack = 0;
        //谷歌广告部分
        private bool m_hasLoadInter = false;
        private bool m_hasLoadBanner = false;
        /// <summary>
        /// ShowInsterAd takes the first branch when a random draw in [0,1] is at most this value;
        /// the draw never exceeds 1, so the default always takes it.
        /// </summary>
        public float m_admonInterPar = 1f;//0.5 平均分配 1.0谷歌广告 0.0 Unity广告 
        private bool m_loadAdImediatry = false;
        /// <summary>
        /// Copy of the no-ad flag taken in Start and set by OpenNoAd; it guards the load, show and
        /// update methods below, while PlayInsterAd and CanShowRewardButton read the stored value
        /// through IsNoAd instead.
        /// </summary>
        private bool m_isNoAd = false;
        public bool m_useAdmob = true;
        protected override void Awake()
        {
            base.Awake();
            if (!isDestory)
            {
                DontDestroyOnLoad(this);
            }
        }

        // Use this for initialization
        void Start()
        {
            m_isNoAd = IsNoAd();//关闭广告开关
            // LoadAdImediatry and PlayInsterAd index the threshold table, so they need this to
            // have run first.
            InitAdParam();
            LoadUnityAd();
            if (m_beginLoadBanner)
            {
                LoadBannerAd();
            }
        }
        /// <summary>
        /// Each threshold adds a gap to the one before, giving 2, 4, 6, 14, 24, 36, 48, 58, 68, 78,
        /// 90, 102, 112, 122, 134 in 15 entries. Indexes 0 to 2 are setup steps (load interstitial,
        /// first show, load banner) and every later index is another interstitial show.
        /// </summary>
        private void InitAdParam()
        {
            m_adExtParam = 0.0f;
            m_adCurParam = 0;
            m_adParamIndex = 0;
            if (m_adParamVec == null)
            {
                m_adParamVec = new List<float>();
            }
            m_adParamVec.Add(2);
            m_adParamVec.Add(m_adParamVec[0] + 2);
            m_adParamVec.Add(m_adParamVec[1] + 2);
            m_adParamVec.Add(m_adParamVec[2] + 8);
            m_adParamVec.Add(m_adParamVec[3] + 10);
            m_adParamVec.Add(m_adParamVec[4] + 12);
            m_adParamVec.Add(m_adParamVec[5] + 12);
            m_adParamVec.Add(m_adParamVec[6] + 10);
            m_adParamVec.Add(m_adParamVec[7] + 10);
            m_adParamVec.Add(m_adParamVec[8] + 10);
            m_adParamVec.Add(m_adParamVec[9] + 12);
            m_adParamVec.Add(m_adParamVec[10] + 12);
            m_adParamVec.Add(m_adParamVec[11] + 10);
            m_adParamVec.Add(m_adParamVec[12] + 10);
            m_adParamVec.Add(m_adParamVec[13] + 12);
        }
        /// <summary>
        /// Runs once: loads banner and interstitial at once and moves the schedule to index 2 with
        /// the score at 6, so the next PlayInsterAd call passes step 2 immediately and the
        /// following show waits until the score reaches 14.
        /// </summary>
        public void LoadAdImediatry()
        {
            if (m_isNoAd)
            {
                return;
            }
            if (!m_loadAdImediatry)
            {
                LoadBannerAd();
                LoadInsterAd();
                m_adParamIndex = 2;
                m_adCurParam = m_adParamVec[2];
                m_loadAdImediatry = true;
            }
        }
        private void LoadBannerAd()
        {
            if (m_isNoAd)
            {
                return;
            }
            Debug.Log("GameAdHelper LoadBannerAd()....." + "m_isNoAd:" + m_isNoAd.ToString() );
            // The loaded flag is set even when m_useAdmob is false, so the banner request is made
            // at most once per run.
            if (!m_hasLoadBanner)
            {
                if (m_useAdmob)
                {
                    PlantformHelper.CallPlantform("loadad", "0", "");
                }
                m_hasLoadBanner = true;
            }
        }
        private void LoadInsterAd()
        {
            if (m_isNoAd)
            {
                return;
            }
            Debug.Log("GameAdHelper LoadInsterAd()....." + "m_isNoAd:" + m_isNoAd.ToString());
            if (!m_hasLoadInter)
            {
                if (m_useAdmob)
                {
                    PlantformHelper.CallPlantform("loadad", "1", "");
                }
                m_hasLoadInter = true;
            }
        }

        private void ShowInsterAd()
        {
            if (m_isNoAd)
            {
                return;
            }
            Debug.Log("GameAdHelper ShowInsterAd()....." + "m_isNoAd:" + m_isNoAd.ToString());
            // With m_admonInterPar at 0.5, about half the calls go to the first branch; in that
            // branch nothing is requested when m_useAdmob is false.
            if (Random.Range(0.0f, 1.0f) <= m_admonInterPar)
            {
                Debug.Log("GameAdHelper ShowInster begin google.....");
                if (m_useAdmob)
                {
                    PlantformHelper.CallPlantform("user", "showinters", "");
                    return;
                }
            }
            else
            {
                Debug.Log("GameAdHelper ShowInster begin unity.....");
                PlantformHelper.CallPlantform("user", "showinters", "unity");
            }
        }
        /// <summary>
        /// delayTime is in milliseconds: 1500 becomes a 1.5 second wait, and ShowInsterAd still
        /// checks m_isNoAd when it finally runs.
        /// </summary>
        IEnumerator ShowInsterAdDelay(int delayTime)
        {
            float t = delayTime * 1.0f / 1000.0f;
            yield return new WaitForSeconds(t);
            ShowInsterAd();
        }
        public void LoadUnityAd()
        {
            if (m_isNoAd)
            {
                return;
            }
            Debug.Log("GameAdHelper LoadUnityAd......");
            PlantformHelper.CallPlantform("loadad", "2", "");
        }
        public void PlayRewardVideo()
        {
            if (m_isNoAd)
            {
                return;
            }
            // The flag is cleared before playing, so a second call does nothing until VideoRecive
            // reports another video ready.
            if (m_isRewardVideoOn)
            {
                Debug.Log("GameAdHelper PlayRewardVideo......");
                m_isRewardVideoOn = false;
                PlantformHelper.CallPlantform("user", "videoreward", "");
            }
        }
        /// <summary>
        /// Reads the stored flag through IsNoAd rather than m_isNoAd, so a no-ad value saved after
        /// Start is seen here.
        /// </summary>
        public bool CanShowRewardButton()
        {
            if (m_isRewardVideoOn && !IsNoAd())
            {
                return true;
            }
            return false;
        }
        private void InsterShowNoSuccess()
        {
            Debug.Log("GameData::insterShowNoSuccess m_adCurParam:" + m_adCurParam.ToString());
            PlantformHelper.CallPlantform("user", "videoreward", "");
        }
        private void VedioShowNoSuccess()
        {
            Debug.Log("GameData::VedioShowNoSuccess m_adCurParam:" + m_adCurParam.ToString() + " m_adParamIndex:" + m_adParamIndex.ToString());
        }
        /// <summary>
        /// Decides whether the current schedule step fires; returns true only for steps that show
        /// an interstitial, whose display may be delayed by playDelayTime milliseconds.
        /// </summary>
        private bool PlayInsterAd(int playDelayTime = 0)
        {
            bool hasShow = false;
            bool isNoAd = IsNoAd();
            Debug.Log("GameAdHelper PlayInsterAd getNoAdState:" + isNoAd.ToString() + " m_adExtParam:" + m_adExtParam.ToString() + " m_adParamIndex:" + m_adParamIndex.ToString() + " m_adCurParam:" + m_adCurParam.ToString());
            // No step fires while video credit remains, and the index and score stay unchanged.
            if (isNoAd || m_adExtParam > 0f)
            {
                return hasShow;
            }
            if (m_adParamIndex >= 0 && m_adParamIndex < m_adParamVec.Count)
            {
                // Only one step fires per call even if the score has passed several thresholds;
                // the remaining steps follow on later calls.
                if (m_adCurParam >= m_adParamVec[m_adParamIndex])
                {
                    if (m_adParamIndex == 0)
                    {
                        if (!m_hasLoadInter)
                        {
                            LoadInsterAd();
                        }
                    }
                    else if (m_adParamIndex == 1)
                    {
                        if (playDelayTime <= 0)
                        {
                            ShowInsterAd();
                        }
                        else
                        {
                            StartCoroutine(ShowInsterAdDelay(playDelayTime));
                        }
                        hasShow = true;
                    }
                    else if (m_adParamIndex == 2)
                    {
                        LoadBannerAd();
                    }
                    else
                    {
                        Debug.Log("GameAdHelper showInsterAd by index....." + "m_adParamIndex:" + m_adParamIndex.ToString());
                        if (playDelayTime <= 0)
                        {
                            ShowInsterAd();
                        }
                        else
                        {
                            StartCoroutine(ShowInsterAdDelay(playDelayTime));
                        }
                        hasShow = true;
                    }
                    m_adParamIndex++;
                    // After the last entry the schedule wraps to index 3 with the score set to 6,
                    // so the next show needs 8 more points to reach 14 and setup steps 0 to 2
                    // never repeat.
                    if (m_adParamIndex >= m_adParamVec.Count)
                    {
                        m_adParamIndex = 3;
                        m_adCurParam = m_adParamVec[2];
                    }
                }
            }
            else
            {
                Debug.Log("GameAdHelper PlayInsterAd no play.................");
            }
            return hasShow;
        }
        /// <summary>
        /// Applies one game event to the credit and score, then runs PlayInsterAd and returns
        /// whether an interstitial show was started; the index and score are copied to the back
        /// fields before any change.
        /// </summary>
        public bool AdParamUpdate(AdParam type, float addInfo = 0.0f, int playDelayTime = 0)
        {
            if (m_isNoAd)
            {
                return false;
            }
            m_adParamIndexBack = m_adParamIndex;
            m_adCurParamBack = m_adCurParam;
            switch (type)
            {
                case AdParam.eGameAdFail:
                    {
                        // Win and fail share one rule: addInfo first drains the video credit, and
                        // only when the credit reaches zero is the full addInfo added to the
                        // score. With credit 5, a fail with 3 leaves 2 and returns false; a second
                        // fail with 3 clamps the credit to 0 and adds 3 to the score.
                        float addFailParam = addInfo;
                        if (m_adExtParam > 0)
                        {
                            m_adExtParam = m_adExtParam - addFailParam;
                        }
                        if (m_adExtParam < 0)
                        {
                            m_adExtParam = 0;
                        }
                        if (m_adExtParam > 0)
                        {
                            return false;
                        }
                        m_adCurParam += addFailParam;
                    }
                    break;
                case AdParam.eGameAdWin:
                    {
                        float addWinParam = addInfo;
                        if (m_adExtParam > 0)
                        {
                            m_adExtParam = m_adExtParam - addInfo;
                        }
                        if (m_adExtParam < 0)
                        {
                            m_adExtParam = 0;
                        }
                        if (m_adExtParam > 0)
                        {
                            return false;
                        }
                        m_adCurParam += addWinParam;
                    }
                    break;
                case AdParam.eGameAdShowVideo:
                    {
                        // Zero or negative addInfo grants the default credit of 5; PlayInsterAd
                        // then returns false at once because the credit is positive.
                        if (addInfo <= 0)
                        {
                            m_adExtParam += 5;
                        }
                        else
                        {
                            m_adExtParam += addInfo;
                        }
                    }
                    break;
                case AdParam.eGameAdPause:
                    {
                    }
                    break;
                default:
                    break;
            }
            // Pause and any other event change nothing and only re-check the schedule.
            return PlayInsterAd(playDelayTime);
        }
        /// <summary>
        /// Reads the persisted no-ad value; when the key is missing it writes 0 so later reads find
        /// it, and only a stored value above 0 counts as ads off.
        /// </summary>
        public bool IsNoAd()
        {
            int noAdInt = 0;
            if (PlantformHelper.HasKey("noad"))
            {
                noAdInt = PlantformHelper.GetInt("noad", 0);
            }
            else
            {
                PlantformHelper.SetInt("noad", 0);
            }
            return noAdInt > 0;
        }
        /// <summary>
        /// Turns ads off for this run and later runs, broadcasts EventRewardVideoOn so listeners
        /// can re-query CanShowRewardButton, and hides the banner.
        /// </summary>
        public void OpenNoAd()
        {
            m_isNoAd = true;
            PlantformHelper.SetInt("noad", 1);
            EventCenter.Broadcast((int)EventDefine.EventRewardVideoOn);
            StartCoroutine(HideBannerAd());
        }
        private IEnumerator HideBannerAd()
        {
            // Waits one frame before asking the platform to hide the banner.
            yield return null;
            Debug.Log("GameAdHelper HideBannerAd()......");
            PlantformHelper.CallPlantform("user", "hidebanner", "");
        }
        /// <summary>
        /// Marks a reward video as ready; the broadcast is skipped when ads are off, but the flag
        /// is still set.
        /// </summary>
        public void VideoRecive(string info)
        {
            Debug.Log("GameAdHelper VideoRecive......");
            m_isRewardVideoOn = true;
            if (!IsNoAd())
            {
                EventCenter.Broadcast((int)EventDefine.EventRewardVideoOn);
            }
        }
        /// <summary>
        /// After a watched video: grants 5 credit through AdParamUpdate (skipped when m_isNoAd is
        /// set), adds 10 coins and broadcasts a coin refresh.
        /// </summary>
        public void RewardToUser(string info)
        {
            Debug.Log("GameAdHelper Play Video Success , RewardToUser......");
            AdParamUpdate(AdParam.eGameAdShowVideo);
            DataManager.GetInstance().addCoin(10);
            EventCenter.Broadcast((int)EventDefine.EventRefreshCoin);
        }
    }
}
