/*
 * Drives a chapter-and-level selection screen: a left column of chapter entries built from the
 * current game's data, and a right panel whose kind (endless, four-column grid, two-column grid or
 * times-and-star list) follows the selected chapter's UI type. Start builds both sides, then
 * reselects the chapter position stored in player prefs by calling LeftMenuEvent, the same handler
 * that chapter clicks reach through EventCenter. LeftMenuEvent records the selected chapter and
 * its best passed level in fields that the cell-refresh handlers read later, when a scroll helper
 * raises a refresh event for each cell. A level click arrives in RightMenuEvent, which writes the
 * chapter and level into DataManager and loads the chapter's scene.
 */
using System.Collections.Generic;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj.UI
{
    public class MenuDetail : MonoBehaviour
    {
        /// <summary>
        /// Shows the localized game name; skipped when unassigned.
        /// </summary>
        public Text m_titleText;
        /// <summary>
        /// Shows the game's passed-level count over its total, for example "12/40".
        /// </summary>
        public Text m_gamePassInfoText;

        /// <summary>
        /// Receives the selected chapter's name and plays its "Scale" animation on each selection.
        /// </summary>
        public Text m_chapterText;
        /// <summary>
        /// Instantiated once per chapter in InitLeftMenu; each instance must carry a MenuChapter
        /// component.
        /// </summary>
        public GameObject m_leftMenuPrefab;
        public GameObject m_leftMenuContent;
        /// <summary>
        /// Scrolls the left column to the selected chapter; the first entry's height is used as the
        /// row height for every entry.
        /// </summary>
        public ScrollViewHelper m_leftScrollViewHelper;

        /// <summary>
        /// Right-side panels; at most one is active at a time. Every panel except the endless one
        /// is driven by a ContentScrollHelper found beneath it.
        /// </summary>
        public GameObject m_rightMenuGrid;
        public GameObject m_rightMenuStar;
        public GameObject m_rightMenuEndless;
        public GameObject m_rightMenuTwoGrid;

        /// <summary>
        /// Current game's data, read from DataManager at the start of Start; the init methods and
        /// LeftMenuEvent depend on it being set first.
        /// </summary>
        protected GameInfomation gameInfomation;
        /// <summary>
        /// Chapter from the last successful left selection; stays null until one succeeds, and the
        /// cell-refresh handlers do nothing while it is null.
        /// </summary>
        protected GameChapter gameChapterSelected;

        /// <summary>
        /// Best passed level of the selected chapter, refreshed in LeftMenuEvent only for grid and
        /// star chapters and handed to each cell on refresh.
        /// </summary>
        private int m_maxPassLevel;
        /// <summary>
        /// 1-based position of the selected chapter (eventId % 100), used to highlight entries and
        /// to color cells.
        /// </summary>
        private int m_leftMenuIndex;
        /// <summary>
        /// One entry per chapter in chapter order, so the list index equals the chapter index,
        /// which is the position minus 1.
        /// </summary>
        protected List<MenuChapter> m_menuChapters;
        /// <summary>
        /// True only while Start runs, so the initial selection passes stage 2 and false to the
        /// scroll helper instead of 0 and true.
        /// </summary>
        private bool m_firstInit;
        /// <summary>
        /// The four listeners added here are removed in OnDestroy with the same ids and handlers; a
        /// change to one list has to be matched in the other.
        /// </summary>
        protected virtual void Awake()
        {
            Debug.Log("UIViewMenu Awake......注册通用按钮点击");
            EventCenter.AddListener<int>((int)EventDefine.EventMenuLeftMenu, LeftMenuEvent);
            EventCenter.AddListener<int>((int)EventDefine.EventMenuRigthMenu, RightMenuEvent);
            EventCenter.AddListener<GameObject, int>((int)EventDefine.EventLevelGridRefresh, MenuGridRefresh);
            EventCenter.AddListener<GameObject, int>((int)EventDefine.EventLevelTimesStarRefresh, MenuTimesAndStarRefresh);
        }

        protected virtual void OnDestroy()
        {
            EventCenter.RemoveListener<int>((int)EventDefine.EventMenuLeftMenu, LeftMenuEvent);
            EventCenter.RemoveListener<int>((int)EventDefine.EventMenuRigthMenu, RightMenuEvent);
            EventCenter.RemoveListener<GameObject, int>((int)EventDefine.EventLevelGridRefresh, MenuGridRefresh);
            EventCenter.RemoveListener<GameObject, int>((int)EventDefine.EventLevelTimesStarRefresh, MenuTimesAndStarRefresh);
        }
        private void Start()
        {
            // Marks the initial pass for LeftMenuEvent's scroll call; cleared at the end of Start.
            m_firstInit = true;
            gameInfomation = DataManager.GetInstance().currentGameInfomation;
            InitTopHeader();
            // The left entries have to exist before LeftMenuEvent runs, because it indexes
            // m_menuChapters.
            InitLeftMenu();
            InitRightMenu();
            // The stored value is a 1-based position, so a stored 3 looks up chapter index 2.
            int chapterIndex = GetLastLeftMenuClickIndex() - 1;
            GameChapter gameChapter = gameInfomation.getChapteById(chapterIndex);
            // A stored position with no matching chapter falls back to the first chapter.
            if (gameChapter == null)
            {
                gameChapter = gameInfomation.getChapteById(0);
            }
            if (gameChapter != null)
            {
                // This passes chapterId straight in as an event id; chapter ids end in the 1-based
                // position, so LeftMenuEvent's modulo 100 minus 1 gives back the index looked up
                // above.
                LeftMenuEvent(gameChapter.chapterId);
            }
            // The entry animation is triggered only after the initial chapter is shown.
            EventCenter.Broadcast<AnimationGroup>((int)EventDefine.EventAnimationGroup, AnimationGroup.StartEnter);
            m_firstInit = false;
        }

        protected virtual void InitTopHeader()
        {
            if (gameInfomation != null)
            {
                if (m_titleText != null)
                {
                    LanguageParam lp = Singleton<LanguageInfo>.instance.getInfo(gameInfomation.gameName);
                    m_titleText.text = lp.value;
                }
                if (m_gamePassInfoText != null)
                {
                    // Uses the save data's pass count for the whole game and the game's total
                    // level count.
                    m_gamePassInfoText.text =
                        string.Format("{0}/{1}", GameSaveDataManager.GetInstance().getGamePassCnt(gameInfomation), 
                            gameInfomation.totalCnt);
                }
            }
        }
        private void InitLeftMenu()
        {
            if (gameInfomation != null)
            {
                if (m_leftMenuPrefab != null && m_leftMenuContent != null)
                {
                    if (m_menuChapters == null)
                    {
                        m_menuChapters = new List<MenuChapter>();
                    }
                    m_menuChapters.Clear();
                    int cnt = gameInfomation.getChapterCnt();
                    for (int i = 0; i < cnt; ++i)
                    {
                        // Parented with worldPositionStays false, so each entry keeps its
                        // prefab-local transform values under the content object.
                        GameObject chapterObj = GameObject.Instantiate(m_leftMenuPrefab);
                        chapterObj.transform.SetParent(m_leftMenuContent.transform, false);
                        MenuChapter menuChapter = chapterObj.GetComponent<MenuChapter>();
                        // This is the pass count for the whole game, so every entry receives the
                        // same value.
                        int passCnt = GameSaveDataManager.GetInstance().getGamePassCnt(gameInfomation);
                        // Each entry gets its 1-based position, the chapter at index i and the
                        // left-menu event id; Start and LeftMenuEvent rely on that position
                        // matching the chapter order.
                        menuChapter.RefreshChapterInfo(i + 1, gameInfomation.getChapteById(i),
                            EventDefine.EventMenuLeftMenu, passCnt);
                        m_menuChapters.Add(menuChapter);
                    }
                }
            }
        }
        private void InitRightMenu()
        {
            // All right panels start hidden; LeftMenuEvent later shows the one matching the
            // selected chapter.
            if (m_rightMenuEndless != null)
            {
                m_rightMenuEndless.SetActive(false);
            }
            if (m_rightMenuGrid != null)
            {
                m_rightMenuGrid.SetActive(false);
            }
            if (m_rightMenuStar != null)
            {
                m_rightMenuStar.SetActive(false);
            }
            if (m_rightMenuTwoGrid != null)
            {
                m_rightMenuTwoGrid.SetActive(false);
            }
            if (gameInfomation != null)
            {
                gameInfomation.HasUIType(UIUseType.UIEndless);
                // Only the scroll helpers of panel kinds this game uses are initialized; the
                // search includes inactive children because the panels were just hidden.
                bool hasLevel = gameInfomation.HasUIType(UIUseType.UILevel);
                bool hasTwoLevel = gameInfomation.HasUIType(UIUseType.UILevelTwo);
                bool hasTimeStar = gameInfomation.HasUIType(UIUseType.UITimesAndStar);
                if(hasLevel && m_rightMenuGrid != null)
                {
                    ContentScrollHelper helper = m_rightMenuGrid.GetComponentInChildren<ContentScrollHelper>(true);
                    if (helper)
                    {
                        helper.init();
                    }
                }
                if (hasTwoLevel && m_rightMenuTwoGrid != null)
                {
                    ContentScrollHelper helper = m_rightMenuTwoGrid.GetComponentInChildren<ContentScrollHelper>(true);
                    if (helper)
                    {
                        helper.init();
                    }
                }
                if (hasTimeStar && m_rightMenuStar != null)
                {
                    ContentScrollHelper helper = m_rightMenuStar.GetComponentInChildren<ContentScrollHelper>(true);
                    if (helper)
                    {
                        helper.init();
                    }
                }
            }
        }
        /// <summary>
        /// Fills one grid cell when a scroll helper raises EventLevelGridRefresh, the id
        /// LeftMenuEvent passes to prepareToShow for grid chapters; returns early before any
        /// chapter is selected.
        /// </summary>
        private void MenuGridRefresh(GameObject obj, int cellIndex)
        {
            Debug.Log("UIViewMenu MenuGridRefresh:" + cellIndex.ToString());
            // Copied into a local so the pass-check lambda below keeps querying this chapter even
            // if the selection changes later.
            GameChapter currentChapter = gameChapterSelected;
            if (currentChapter == null)
            {
                return;
            }
            MenuLevelGrid menuLevelGrid = obj.GetComponent<MenuLevelGrid>();
            if (menuLevelGrid)
            {
                menuLevelGrid.RefreshGridColor(cellIndex, m_leftMenuIndex);
                // Each cell gets the chapter's level count, the best passed level from the last
                // selection and a callback that asks the save data whether a given level is
                // passed.
                menuLevelGrid.RefreshGridInfo(cellIndex, currentChapter.chapterLevelCnt, m_maxPassLevel,
                    EventDefine.EventMenuRigthMenu,
                    (int levelIndex) =>
                    {
                        return GameSaveDataManager.GetInstance().isLevelPass(currentChapter, levelIndex);
                    });
            }
        }

        /// <summary>
        /// Same flow as MenuGridRefresh for times-and-star cells, raised through
        /// EventLevelTimesStarRefresh; the cell gets the whole chapter instead of a pass callback.
        /// </summary>
        private void MenuTimesAndStarRefresh(GameObject obj, int cellIndex)
        {
            Debug.Log("UIViewMenu MenuStarRefresh:" + cellIndex.ToString());
            GameChapter gameChapter = gameChapterSelected;
            if (gameChapter == null)
            {
                return;
            }
            MenuLevelTimeStar menuLevelTimeStar = obj.GetComponent<MenuLevelTimeStar>();
            if (menuLevelTimeStar)
            {
                menuLevelTimeStar.RefreshGridColor(cellIndex, m_leftMenuIndex);
                menuLevelTimeStar.RefreshGridInfo(cellIndex, gameChapter, m_maxPassLevel, 
                    EventDefine.EventMenuRigthMenu);
            }
        }

        /// <summary>
        /// Selects a chapter from an event id whose last two digits hold the 1-based position: 103
        /// gives position 3 and chapter index 2. Reached through EventCenter clicks and directly
        /// from Start.
        /// </summary>
        public virtual void LeftMenuEvent(int eventId)
        {
            Debug.Log("UIViewMenu LeftMenuEvent:" + eventId.ToString());
            int chapterIndex = eventId % 100 - 1;
            // 某关卡锁掉点击无效
            if (m_menuChapters[chapterIndex].IsLock())
            {
                // A locked chapter leaves the panels, the saved position and the selection
                // unchanged.
                return;
            }
            // All panels are hidden before the new one is chosen; if the chapter's UI type has no
            // assigned panel, none is shown.
            if (m_rightMenuEndless != null)
            {
                m_rightMenuEndless.SetActive(false);
            }
            if (m_rightMenuGrid != null)
            {
                m_rightMenuGrid.SetActive(false);
            }
            if (m_rightMenuStar != null)
            {
                m_rightMenuStar.SetActive(false);
            }
            if (m_rightMenuTwoGrid != null)
            {
                m_rightMenuTwoGrid.SetActive(false);
            }
            m_leftMenuIndex = eventId % 100;
            // Persisted so the next Start reopens this chapter.
            SetLastLeftMenuClickIndex(eventId % 100);
            if (m_leftScrollViewHelper && m_menuChapters.Count > 0)
            {
                // The row height comes from the first entry, so the entries are expected to share
                // one height.
                RectTransform item0_rt = m_menuChapters[0].transform as RectTransform;
                Rect rect = item0_rt.rect;
                float itemHeight = rect.height;
                int canMoveStage = m_firstInit ? 2 : 0;
                m_leftScrollViewHelper.SetOffsetYByIndex(eventId % 100, m_menuChapters.Count, itemHeight,
                    canMoveStage, !m_firstInit);
            }
            for (int i = 0; i < m_menuChapters.Count; ++i)
            {
                // Only the entry at index position minus 1 is passed true.
                m_menuChapters[i].TouchChapter((m_leftMenuIndex - 1) == i);
            }

            GameChapter gameChapter = 
                gameInfomation.getChapteById(eventId % 100 - 1);
            // If no chapter exists at this index, gameChapterSelected keeps its previous value and
            // no panel is shown.
            if (gameChapter == null)
            {
                return;
            }
            gameChapterSelected = gameChapter;
            //  章节名称
            if (m_chapterText)
            {
                string chapterName;
                int fontSize;
                gameChapter.getChapterName(out chapterName, out fontSize);
                m_chapterText.text = chapterName;
                m_chapterText.gameObject.GetComponent<Animation>().Play("Scale");
            }
            // endless模式
            if (gameChapter.chapterUIUseType == UIUseType.UIEndless && m_rightMenuEndless != null)
            {
                m_rightMenuEndless.SetActive(true);
                Transform endlessTrans = m_rightMenuEndless.transform.Find("MenuEndless");
                if (endlessTrans != null)
                {
                    MenuLevelEndless helper = endlessTrans.GetComponent<MenuLevelEndless>();
                    if (helper)
                    {
                        // Stored in DataManager because MenuLevelEndless.MenuClick reads
                        // currentGameChapter to pick the scene it loads.
                        DataManager.GetInstance().currentGameChapter = gameChapter;
                        // Passes the 1-based position, which MenuLevelEndless uses to pick its
                        // colors.
                        helper.RefreshUI(eventId % 100, gameChapter);
                    }
                }
            } // 正常关卡
            else if (gameChapter.chapterUIUseType == UIUseType.UILevel && m_rightMenuGrid != null)
            {
                m_rightMenuGrid.SetActive(true);
                ContentScrollHelper helper = m_rightMenuGrid.GetComponentInChildren<ContentScrollHelper>();
                if (helper)
                {
                    // Four levels per row: with 9 levels passed in a 30-level chapter, the row
                    // index is 2 (9/4 floored) and the row count is 8 (30/4 rounded up).
                    int maxLevel = GameSaveDataManager.GetInstance().getMaxPassLevel(gameChapter);
                    int maxRowIndex = Mathf.FloorToInt(maxLevel / 4.0f);
                    int chapterLevelRow = Mathf.CeilToInt(gameChapter.chapterLevelCnt / 4.0f);
                    m_maxPassLevel = maxLevel;
                    // The grid refresh event id handed to the helper routes each cell back to
                    // MenuGridRefresh.
                    helper.prepareToShow(chapterLevelRow, maxRowIndex, (int)EventDefine.EventLevelGridRefresh);
                    helper.RollScrollviewAnimation(-80, 0.5f, true);
                }
            } // 正常关卡双列
            else if (gameChapter.chapterUIUseType == UIUseType.UILevelTwo && m_rightMenuTwoGrid != null)
            {
                m_rightMenuTwoGrid.SetActive(true);
                ContentScrollHelper helper = m_rightMenuTwoGrid.GetComponentInChildren<ContentScrollHelper>();
                if (helper)
                {
                    int maxLevel = GameSaveDataManager.GetInstance().getMaxPassLevel(gameChapter);
                    // Two levels per row: 9 passed in a 30-level chapter gives row index 4 and 15
                    // rows.
                    int maxRowIndex = Mathf.FloorToInt(maxLevel / 2.0f);
                    int chapterLevelRow = Mathf.CeilToInt(gameChapter.chapterLevelCnt / 2.0f);
                    m_maxPassLevel = maxLevel;
                    helper.prepareToShow(chapterLevelRow, maxRowIndex, (int)EventDefine.EventLevelGridRefresh);
                    helper.RollScrollviewAnimation(-80, 0.5f, true);
                }
            } // 次数星星关卡
            else if (gameChapter.chapterUIUseType == UIUseType.UITimesAndStar && m_rightMenuStar != null)
            {
                m_rightMenuStar.SetActive(true);
                ContentScrollHelper helper = m_rightMenuStar.GetComponentInChildren<ContentScrollHelper>();
                if (helper)
                {
                    int maxLevel = GameSaveDataManager.GetInstance().getMaxPassLevel(gameChapter);
                    m_maxPassLevel = maxLevel;
                    // One row per level here, so the level count and the best passed level go in
                    // unscaled; cells come back through MenuTimesAndStarRefresh.
                    helper.prepareToShow(gameChapter.chapterLevelCnt, maxLevel, (int)EventDefine.EventLevelTimesStarRefresh);
                    helper.RollScrollviewAnimation(-80, 0.5f, true);
                }
            }
        }

        /// <summary>
        /// Starts a level: eventId is the level index. It is stored unchanged as
        /// DataManager.currentLevelIndex, along with the selected chapter and the MapInfoXml load
        /// mode, before the chapter's scene is loaded.
        /// </summary>
        public void RightMenuEvent(int eventId)
        {
            Debug.Log("UIViewMenu RightMenuEvent:" + eventId.ToString());
            // When that singleton exists and its call returns true, the click is dropped and
            // nothing is loaded.
            if (Singleton<ReviewHelper>.instance && Singleton<ReviewHelper>.instance.DoReview(false))
            {
                return;
            }
            DataManager.GetInstance().currentGameChapter = gameChapterSelected;
            DataManager.GetInstance().currentLevelIndex = eventId;
            DataManager.GetInstance().loadModel = MapLoadType.MapInfoXml;

            string sceneName;
            sceneName = gameChapterSelected.gameScene;
            Singleton<SceneController>.instance.DirectLoadScene(sceneName, true);
        }

        /// <summary>
        /// Returns the saved 1-based chapter position, keyed per game as "chapterselect" plus the
        /// game id. A missing key is written as 1 and 1 is returned, so a first visit opens the
        /// first chapter.
        /// </summary>
        protected virtual int GetLastLeftMenuClickIndex()
        {
            string strKey = string.Format("chapterselect{0}", gameInfomation.gameId);
            int chapterIndex = 1;
            if (PlantformHelper.HasKey(strKey))
            {
                chapterIndex = PlantformHelper.GetInt(strKey);
            }
            else
            {
                PlantformHelper.SetInt(strKey, 1);
            }
            return chapterIndex;
        }

        /// <summary>
        /// Writes to the same per-game key that GetLastLeftMenuClickIndex reads.
        /// </summary>
        protected virtual void SetLastLeftMenuClickIndex(int index)
        {
            string strKey = string.Format("chapterselect{0}", gameInfomation.gameId);
            PlantformHelper.SetInt(strKey, index);
        }
    }
}
