/*
 * Decides when interstitial and banner ads load and show, and tracks whether a rewarded video is
 * ready; nearly all of it is skipped once the no-ad flag is set. AdParamUpdate adds game results
 * to the running count m_adCurParam. PlayInsterAd then compares that count with a table of rising
 * thresholds built by InitAdParam; each threshold reached runs the step for its index and moves on
 * to the next one. A watched reward video adds credit to m_adExtParam, and later results use up
 * that credit before the count can grow again. UnityReward drives the reward state through
 * VideoRecive and RewardToUser.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Proj.Manager;

namespace Game.Base
{
    public class GameAdHelper : Singleton<GameAdHelper>
    {
        /// <summary>
        /// Random.Range with float bounds includes both ends. A draw at or below this value returns
        /// before the Unity interstitial is shown; at the default 1.0, every draw does.
        /// </summary>
        public float m_admonInterPar = 1.0f;

        /// <summary>
        /// Gates only the platform banner call in LoadBannerAd; m_hasLoadBanner is set either way.
        /// </summary>
        public bool m_useAdmob = true;

        /// <summary>
        /// When true, Start loads the banner at once instead of waiting for LoadAdImediatry or the
        /// index-2 step.
        /// </summary>
        public bool m_beginLoadBanner = false;

        /// <summary>
        /// Set by VideoRecive when a reward ad has loaded and cleared by PlayRewardVideo, so each
        /// load allows one show.
        /// </summary>
        [HideInInspector]
        public bool m_isRewardVideoOn = false;

        /// <summary>
        /// Thresholds for m_adCurParam filled by InitAdParam: 2, 4, 6, 14, 24, 36, 48, 58, 68, 78,
        /// 90, 102, 112, 122, 134.
        /// </summary>
        List<float> m_adParamVec;

        /// <summary>
        /// Index of the next threshold to reach; once past the last entry it wraps to 3.
        /// </summary>
        int m_adParamIndex;

        int m_adParamIndexBack;

        /// <summary>
        /// Credit from watched reward videos. While it is positive, results reduce it instead of
        /// adding to the count, and PlayInsterAd does nothing.
        /// </summary>
        float m_adExtParam;

        /// <summary>
        /// Running total of result points. It is not reset after a show; it only moves back to the
        /// index-2 threshold when the index wraps.
        /// </summary>
        float m_adCurParam;
        float m_adCurParamBack;

        /// <summary>
        /// These three flags make each load run at most once for the life of the component.
        /// </summary>
        bool m_hasLoadInter;

        bool m_hasLoadBanner;

        bool m_loadAdImediatry;

        /// <summary>
        /// Cached no-ad state, read in Start and set by OpenNoAd. PlayInsterAd and
        /// CanShowRewardButton re-read the stored value instead of using this cache.
        /// </summary>
        bool m_isNoAd = false;

        /// <summary>
        /// Found on the same GameObject by LoadUnityAd; ShowInsterAd and PlayRewardVideo rely on it
        /// being set there first.
        /// </summary>
        UnityAds m_unityAds;

        protected override void Awake()
        {
            base.Awake();
            if (!isDestory)
            {
                DontDestroyOnLoad(this);
            }
        }
        /// <summary>
        /// m_isNoAd must be read before the loads run, because each load returns early on it. The
        /// table must be filled before PlayInsterAd indexes it.
        /// </summary>
        void Start()
        {
            m_isNoAd = IsNoAd();
            InitAdParam();

            LoadUnityAd();

            if (m_beginLoadBanner)
            {
                LoadBannerAd();
            }

        }

        /// <summary>
        /// Each entry adds a gap to the one before it. For example, [3] = 6 + 8 = 14 and [14] = 122
        /// + 12 = 134. Entries are appended to the list, and the counters and credit are zeroed.
        /// </summary>
        void InitAdParam()
        {
            m_adExtParam = 0;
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
        /// Runs at most once. It sets the index to 2 and the count to 6, so the next PlayInsterAd
        /// call passes the index-2 step at once, and index 3 then needs a count of 14.
        /// </summary>
        public void LoadAdImediatry()
        {
            if (m_isNoAd) return;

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
            if (m_isNoAd) return;
            Debug.Log("GameAdHelper LoadBannerAd().....m_isNoAd:" + m_isNoAd);
            if (!m_hasLoadBanner)
            {
                if (m_useAdmob)
                {
                    PlantformHelper.CallPlantform("loadad", "0","");
                }
                m_hasLoadBanner = true;
            }
        }

        private void LoadInsterAd()
        {
            if (m_isNoAd) return;
            Debug.Log("GameAdHelper LoadInsterAd().....m_isNoAd:" + m_isNoAd);
            if (!m_hasLoadInter)
            {
                m_hasLoadInter = true;
            }
        }

        private void ShowInsterAd()
        {
            if (m_isNoAd) return;
            Debug.Log("GameAdHelper ShowInsterAd().....m_isNoAd:" + m_isNoAd);

            if (Random.Range(0f, 1f) <= m_admonInterPar)
            {
                Debug.Log("GameAdHelper ShowInster begin google.....");
                return;
            }


            Debug.Log("GameAdHelper ShowInster begin unity.....");
            m_unityAds.ShowInter();

        }
        /// <summary>
        /// Converts milliseconds to seconds, so 1500 becomes 1.5 seconds, and waits in scaled game
        /// time before showing.
        /// </summary>
        private IEnumerator ShowInsterAdDelay(int delayTime)
        {
            float delaySeconds = delayTime * 1.0f / 1000;

            yield return new WaitForSeconds(delaySeconds);
            ShowInsterAd();

        }

        public void LoadUnityAd()
        {
            if (m_isNoAd) return;

            Debug.Log("GameAdHelper LoadUnityAd......");


            if (m_unityAds == null)
            {
                m_unityAds = gameObject.GetComponent<UnityAds>();
            }

            m_unityAds.InitializeAds();
        }

        /// <summary>
        /// Clears the ready flag before showing, so a second call cannot start another show until
        /// UnityReward reports a new load.
        /// </summary>
        public void PlayRewardVideo()
        {
            if (m_isNoAd) return;

            if (m_isRewardVideoOn)
            {
                Debug.Log("GameAdHelper PlayRewardVideo......");

                m_isRewardVideoOn = false;
                m_unityAds.ShowReward();
            }
        }
        public bool CanShowRewardButton()
        {
            if (m_isRewardVideoOn && !IsNoAd()) return true;
            return false;
        }

        void InsterShowNoSuccess()
        {
            Debug.Log(string.Format("GameData::insterShowNoSuccess m_adCurParam:{0}", m_adCurParam));
            PlantformHelper.CallPlantform("user", "videoreward", "");
        }

        void VedioShowNoSuccess()
        {
            Debug.Log(string.Format("GameData::VedioShowNoSuccess m_adCurParam:{0} m_adParamIndex:{1}", m_adCurParam, m_adParamIndex));
        }

        /// <summary>
        /// Runs at most one step per call, and only once m_adCurParam has reached the threshold at
        /// m_adParamIndex. Index 0 loads the interstitial, 1 shows it, 2 loads the banner, and
        /// every later index shows it. Only the showing steps return true. A playDelayTime above 0
        /// delays the show by that many milliseconds.
        /// </summary>
        bool PlayInsterAd(int playDelayTime = 0)
        {
            bool ret = false;
            bool noAdState = IsNoAd();

            Debug.Log(string.Format("GameAdHelper PlayInsterAd getNoAdState:{0} m_adExtParam:{1} m_adParamIndex:{2} m_adCurParam:{3}",
                                                   noAdState, m_adExtParam, m_adParamIndex, m_adCurParam));

            // Returns false while reward credit remains, even if a threshold has been reached.
            if (noAdState || m_adExtParam > 0)
            {
                return ret;
            }

            if (m_adParamIndex >= 0 && m_adParamIndex < m_adParamVec.Count)
            {
                if (m_adCurParam >= m_adParamVec[m_adParamIndex])
                {
                    if (m_adParamIndex == 0)//0次出现
                    {
                        if (!m_hasLoadInter) LoadInsterAd();
                    }
                    else if (m_adParamIndex == 1)//当和1次出现
                    {
                        if (playDelayTime <= 0)
                        {
                            ShowInsterAd();
                        }
                        else
                        {
                            StartCoroutine(ShowInsterAdDelay(playDelayTime));
                        }
                        ret = true;
                    }
                    else if (m_adParamIndex == 2)//当和2次出现
                    {
                        LoadBannerAd();
                    }
                    else
                    {
                        Debug.Log(string.Format("GameAdHelper showInsterAd by index.....m_adParamIndex:{0}", m_adParamIndex));
                        if (playDelayTime <= 0)
                        {
                            ShowInsterAd();
                        }
                        else
                        {
                            StartCoroutine(ShowInsterAdDelay(playDelayTime));
                        }
                        ret = true;
                    }
                    m_adParamIndex++;

                    // After index 14 (threshold 134) is used, the index becomes 3 and the count
                    // drops to 6. The next show then needs 8 more points, and the table from index
                    // 3 onward repeats.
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

            return ret;
        }

        /// <summary>
        /// Win and fail are handled the same way. addInfo first pays down m_adExtParam, and the
        /// call returns false if any credit is left. For example, credit 5 and addInfo 2 leave
        /// credit 3. Once the credit reaches zero, the full addInfo is still added: credit 1 and
        /// addInfo 2 add 2 to the count. Pause adds nothing and only re-checks the thresholds.
        /// </summary>
        public bool AdParamUpdate(AdParam type, float addInfo = 0, int playDelayTime = 0)
        {
            if (m_isNoAd) return false;
            m_adParamIndexBack = m_adParamIndex;
            m_adCurParamBack = m_adCurParam;
            switch (type)
            {
                case AdParam.eGameAdFail:
                    {
                        float addParam = addInfo;

                        if (m_adExtParam > 0) m_adExtParam -= addParam;
                        if (m_adExtParam < 0) m_adExtParam = 0;

                        if (m_adExtParam > 0) return false;

                        m_adCurParam += addParam;
                    }
                    break;
                case AdParam.eGameAdWin:
                    {
                        float addParam = addInfo;
                        if (m_adExtParam > 0) m_adExtParam -= addInfo;
                        if (m_adExtParam < 0) m_adExtParam = 0;

                        if (m_adExtParam > 0) return false;

                        m_adCurParam += addParam;
                    }
                    break;
                // Credit defaults to 5 when addInfo is zero or negative. PlayInsterAd then returns
                // false because the credit is positive.
                case AdParam.eGameAdShowVideo:
                    if (addInfo <= 0) m_adExtParam += 5;
                    else m_adExtParam += addInfo;
                    break;
                case AdParam.eGameAdPause:
                    break;
                default:
                    break;
            }

            return PlayInsterAd(playDelayTime);

        }

        /// <summary>
        /// Writes 0 under "noad" when the key is absent, so the key exists after the first call;
        /// any stored value above 0 means no ads.
        /// </summary>
        public bool IsNoAd()
        {
            int noAdOn = 0;
            if(PlantformHelper.HasKey("noad")){
                noAdOn = PlantformHelper.GetInt("noad", 0);
            }else{
                 PlantformHelper.SetInt("noad", 0);
            }
            return noAdOn > 0;
        }
        /// <summary>
        /// Updates both the cached flag and the stored flag, and hides the banner one frame later
        /// through a coroutine.
        /// </summary>
        public void OpenNoAd()
        {
            m_isNoAd = true;
            PlantformHelper.SetInt("noad", 1);
            EventCenter.Broadcast(612);
            StartCoroutine(HideBannerAd());

        }
        IEnumerator HideBannerAd()
        {
            yield return null;
            Debug.Log("GameAdHelper HideBannerAd()......");
            PlantformHelper.CallPlantform("user", "hidebanner","");
        }

        /// <summary>
        /// Broadcasts 612, the same event OpenNoAd sends, but only while ads are on.
        /// </summary>
        public void VideoRecive(string info)
        {
            Debug.Log("GameAdHelper VideoRecive......");
            m_isRewardVideoOn = true;
            if (!IsNoAd())
            {
                EventCenter.Broadcast(612);
            }
        }

        /// <summary>
        /// Adds the default 5 points of credit, so the next 5 result points count toward no
        /// interstitial, then gives 10 coins and broadcasts 609.
        /// </summary>
        public void RewardToUser(string info)
        {
            Debug.Log("GameAdHelper Play Video Success , RewardToUser......");
            AdParamUpdate(AdParam.eGameAdShowVideo, 0, 0);

            DataManager.GetInstance().addCoin(10);
            EventCenter.Broadcast(609);
        }



    }
}
