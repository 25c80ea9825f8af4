/*
 * Shows the level list of the current game chapter. Start fills the header with the localized game
 * name, the passed-to-total count and a per-game color, then builds a scrolling grid with four
 * levels per row. The scroll helper asks for each row through the level-grid refresh event, and
 * MenuGridRefresh fills that row from the saved pass data. A click on a level arrives on the
 * start-menu event; it stores the level number and loads the chapter's game scene. DataManager's
 * current game and chapter must be set before this scene starts.
 */
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.UI;
using Game.Proj.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj
{
    public class Level_Math24 : MonoBehaviour
    {
        public Image m_topBackImage;
        public Text m_title;
        public Text m_levelInfo;
        /// <summary>
        /// Highest passed level, saved by InitGrid so each row refresh can tell which levels are
        /// open.
        /// </summary>
        private int m_maxPassLevel;

        public ContentScrollHelper m_contentScrollHelper;

        private void Awake()
        {
            EventCenter.AddListener<GameObject, int>((int)EventDefine.EventLevelGridRefresh, MenuGridRefresh);
            EventCenter.AddListener<int>((int)EventDefine.EventStartGameMenu, LevelGridClick);
        }

        void OnDestroy()
        {
            EventCenter.RemoveListener<GameObject, int>((int)EventDefine.EventLevelGridRefresh, MenuGridRefresh);
            EventCenter.RemoveListener<int>((int)EventDefine.EventStartGameMenu, LevelGridClick);
        }

        void Start()
        {
            // The header is set first because rows are tinted with the header image color it
            // assigns.
            InitHeader();
            InitGrid();
            EventCenter.Broadcast((int)EventDefine.EventAnimationGroup, AnimationGroup.StartEnter);
        }

        private void InitHeader()
        {
            GameInfomation gameInfomation = DataManager.GetInstance().currentGameInfomation;
            GameChapter gameChapter = DataManager.GetInstance().currentGameChapter;
            if (gameInfomation != null && gameChapter != null)
            {
                if (m_title)
                {
                    LanguageParam languageParam = Singleton<LanguageInfo>.instance.getInfo(gameInfomation.gameName);
                    m_title.text = languageParam.value;
                }

                if (m_levelInfo)
                {
                    m_levelInfo.text =
                        $"{GameSaveDataManager.GetInstance().getChapterPassCnt(gameChapter)}/{gameChapter.chapterLevelCnt}";
                }

                if (m_topBackImage)
                {
                    // Only these three game ids get a fixed header color; for any other id the
                    // image keeps the color it has in the scene.
                    if (gameInfomation.gameId == 10108)
                    {
                        m_topBackImage.color = new Color(0xE7 / 255f, 0xC / 255f, 0x2F / 255f);
                    }

                    if (gameInfomation.gameId == 10110)
                    {
                        m_topBackImage.color = new Color(0xA6 / 255f, 0x20 / 255f, 0x26 / 255f);
                    }

                    if (gameInfomation.gameId == 10111)
                    {
                        m_topBackImage.color = new Color(0x2A / 255f, 0x52 / 255f, 0x0A / 255f);
                    }
                }
            }
        }

        private void InitGrid()
        {
            if (m_contentScrollHelper)
            {
                m_contentScrollHelper.init();
                GameChapter chapter = DataManager.GetInstance().currentGameChapter;
                int iMaxPassLevel = GameSaveDataManager.GetInstance().getMaxPassLevel(chapter);
                // Endless chapters count every level as passed.
                if (chapter.chapterLevelType == LevelType.Endless)
                {
                    iMaxPassLevel = chapter.chapterLevelCnt;
                }

                // Four levels per row: with 30 levels and 9 passed, maxGridCnt is ceil(7.5) = 8
                // rows and the scroll starts at row floor(2.25) = 2.
                int iMaxPassGridIndex = Mathf.FloorToInt(iMaxPassLevel / 4f);
                int maxGridCnt = Mathf.CeilToInt(chapter.chapterLevelCnt / 4f);
                m_maxPassLevel = iMaxPassLevel;
                // Rows are requested later through EventLevelGridRefresh, which MenuGridRefresh
                // handles.
                m_contentScrollHelper.prepareToShow(maxGridCnt, iMaxPassGridIndex, (int)EventDefine.EventLevelGridRefresh);
                m_contentScrollHelper.RollScrollviewAnimation(-80, 0.5f, true);
            }
        }

        /// <summary>
        /// 菜单表格刷新
        /// </summary>
        private void MenuGridRefresh(GameObject obj, int cellIndex)
        {
            Debug.Log("UIViewMenu MenuGridRefresh:" + cellIndex.ToString());
            GameChapter gameChapter = DataManager.GetInstance().currentGameChapter;
            if (gameChapter == null)
            {
                return;
            }

            var menuLevelGrid = obj.GetComponent<MenuLevelGrid>();
            if (menuLevelGrid)
            {
                // The row gets a callback so it can ask the save data whether each of its levels
                // is passed.
                menuLevelGrid.RefreshGridInfo(
                    cellIndex,
                    gameChapter.chapterLevelCnt,
                    m_maxPassLevel,
                    EventDefine.EventStartGameMenu,
                    (int levelIndex) =>
                    {
                        return GameSaveDataManager.GetInstance().isLevelPass(gameChapter, levelIndex);
                    });

                menuLevelGrid.RefreshGridColor(cellIndex, m_topBackImage.color);
            }
        }

        private void LevelGridClick(int clickIndex)
        {
            // If the review helper shows its prompt, the click is consumed and no level opens.
            if (Singleton<ReviewHelper>.instance && Singleton<ReviewHelper>.instance.DoReview(false))
            {
                return;
            }

            GameChapter gameChapter = DataManager.GetInstance().currentGameChapter;
            Debug.Log("Level_Math24 LevelGridClick:" + clickIndex.ToString() + " gameChapter.gameScene:" + gameChapter.gameScene);
            // Only level numbers from 1 to the chapter level count open a level; any other index
            // is ignored.
            if (clickIndex > 0 && clickIndex <= gameChapter.chapterLevelCnt)
            {
                DataManager.GetInstance().currentLevelIndex = clickIndex;
                Singleton<SceneController>.instance.DirectLoadScene(gameChapter.gameScene, true);
            }
        }
    }
}
