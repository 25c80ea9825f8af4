/*
 * Decides when to open an app-review prompt through PlantformHelper calls, using counters and
 * flags kept under PlantformHelper keys. DoReview first tries a level prompt, then optionally
 * passes to CheckReview, which bumps a play counter and opens a prompt at set counts. CheckReview
 * has two paths, switched by an in-memory flag that only IsNewReview sets. IsReviewLevel stores
 * the mark that stops the level prompt from opening again.
 */
using Game.Proj.Data;
using Game.Proj.Manager;
using UnityEngine;

namespace Game.Base
{
    public class ReviewHelper : Singleton<ReviewHelper>
    {
        /// <summary>
        /// Minimum count for the new-review path; with 10, the prompt can open from 10 onward and
        /// reopen at exactly 20 and 40.
        /// </summary>
        public int m_playReviewCnt = 10;
        /// <summary>
        /// Key for the new path's counter, kept apart from the "UserPlayCnt" key used by the old
        /// path, so the two paths never share a count.
        /// </summary>
        string m_playReviewPlayStr = "UserPlayCnt100";
        /// <summary>
        /// Key whose value becomes 1 once the new-path prompt has opened, limiting later opens to
        /// the 2x and 4x counts.
        /// </summary>
        string m_playReviewPlayShow = "RateShow100";
        /// <summary>
        /// Starts false, so CheckReview uses the fixed-count path until IsNewReview is called;
        /// nothing here clears it.
        /// </summary>
        bool m_isNewReview = false;
        protected override void Awake()
        {
            base.Awake();
            // The instance is kept across scene loads only when the base Awake has not flagged it.
            if (!isDestory)
            {
                DontDestroyOnLoad(this);
            }
        }

        // Use this for initialization
        void Start()
        {

        }
        /// <summary>
        /// The level prompt opens only when the player has not bought everything, no review has
        /// been recorded, and the current level qualifies. When check is true, the play-count
        /// prompt is checked only if the level prompt did not open.
        /// </summary>
        public bool DoReview(bool check = false)
        {
            if (!BuyHelper.instance.IsBuyAll())
            {
                // Both checks run even when a review is already recorded, so the pass count is
                // read on every call.
                bool hasValidReview = CheckReviewLevel();
                bool isLevelNeedReview = IsLevelNeedReview();
                if (!hasValidReview && isLevelNeedReview)
                {
                    PlantformHelper.CallPlantform("user", "reviewopen", "");
                    return true;
                }
            }
            // Also reached when everything is bought, so play counting goes on for those players.
            if (check)
            {
                CheckReview();
            }

            return false;
        }
        private void CheckReview()
        {
            Debug.Log("GameData::checkReview()...." + "m_isNewReview:" + m_isNewReview.ToString());
            if (m_isNewReview)
            {
                int reviewCnt = 0;
                if (PlantformHelper.HasKey(m_playReviewPlayStr))
                {
                    reviewCnt = PlantformHelper.GetInt(m_playReviewPlayStr);
                }
                else
                {
                    // A missing key is first written as 0; the increment below then stores 1 on
                    // the first call.
                    PlantformHelper.SetInt(m_playReviewPlayStr, 0);
                }
                reviewCnt++;
                PlantformHelper.SetInt(m_playReviewPlayStr, reviewCnt);
                // On iPhone the count is still stored, but no prompt is opened from here.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Debug.Log("GameData::checkReview()...." + "open" + reviewCnt.ToString());
                    return;
                }
                else
                {
                    // Past the threshold the prompt opens once, and after that only when the count
                    // is exactly 2x or 4x m_playReviewCnt (20 and 40 with the default 10).
                    if (m_playReviewCnt <= reviewCnt)
                    {
                        int isReviewShow = 0;
                        if (PlantformHelper.HasKey(m_playReviewPlayShow))
                        {
                            isReviewShow = PlantformHelper.GetInt(m_playReviewPlayShow);
                        }
                        else
                        {
                            PlantformHelper.SetInt(m_playReviewPlayShow, 0);
                        }
                        // On the first open isReviewShow is 0; afterwards it is 1, so only the
                        // exact multiples pass.
                        if (isReviewShow == 0 ||
                            2 * m_playReviewCnt == reviewCnt ||
                            4 * m_playReviewCnt == reviewCnt)
                        {
                            PlantformHelper.CallPlantform("user", "reviewappnew", "");
                            PlantformHelper.SetInt(m_playReviewPlayShow, 1);
                        }
                    }
                }
            }
            else
            {
                int playCnt = 0;
                if (PlantformHelper.HasKey("UserPlayCnt"))
                {
                    playCnt = PlantformHelper.GetInt("UserPlayCnt");
                }
                else
                {
                    // Same missing-key pattern as the new path, so the first counted play stores 1
                    // and the first prompt comes at the 50th play.
                    PlantformHelper.SetInt("UserPlayCnt", 0);
                }
                playCnt++;
                PlantformHelper.SetInt("UserPlayCnt", playCnt);
                // Without the new-review flag, the prompt opens only at these exact cumulative
                // play counts.
                if (playCnt == 50 ||
                    playCnt == 100 ||
                    playCnt == 200 ||
                    playCnt == 300 ||
                    playCnt == 450 ||
                    playCnt == 650 ||
                    playCnt == 850)
                {
                    PlantformHelper.CallPlantform("user", "reviewapp", "");
                }
            }
        }
        /// <summary>
        /// Only China-region players qualify, and only at set pass counts in the listed game ids.
        /// </summary>
        private bool IsLevelNeedReview()
        {
            if (!LanguageInfo.instance.IsChina())
            {
                return false;
            }
            bool hasThisLevel = false;
            // The game checks are independent; for example game 10213 qualifies at 16 passes,
            // while 10001, 10002 and 10101 need 50. Any other id never qualifies.
            GameInfomation gameInfomation = DataManager.GetInstance().currentGameInfomation;
            if (gameInfomation.gameId == 10213)
            {
                if (GameSaveDataManager.GetInstance().getGamePassCnt(DataManager.GetInstance().currentGameInfomation) >= 16)
                {
                    hasThisLevel = true;
                }
            }
            if (gameInfomation.gameId == 10001)
            {
                if (GameSaveDataManager.GetInstance().getGamePassCnt(DataManager.GetInstance().currentGameInfomation) >= 50)
                {
                    hasThisLevel = true;
                }
            }
            if (gameInfomation.gameId == 10002)
            {
                if (GameSaveDataManager.GetInstance().getGamePassCnt(DataManager.GetInstance().currentGameInfomation) >= 50)
                {
                    hasThisLevel = true;
                }
            }
            if (gameInfomation.gameId == 10101)
            {
                if (GameSaveDataManager.GetInstance().getGamePassCnt(DataManager.GetInstance().currentGameInfomation) >= 50)
                {
                    hasThisLevel = true;
                }
            }
            return hasThisLevel;
        }
        private bool CheckReviewLevel()
        {
            // A missing key counts as no review recorded, and so does a stored 0.
            return PlantformHelper.HasKey("Review_1") && PlantformHelper.GetInt("Review_1") > 0;
        }
        public void IsNewReview()
        {
            // The flag is not stored, so it lasts only as long as this instance.
            m_isNewReview = true;
        }
        public void IsReviewLevel()
        {
            // Once stored, CheckReviewLevel returns true and DoReview skips the level prompt on
            // every later call.
            PlantformHelper.SetInt("Review_1", 1);
        }
    }
}
