using UnityEngine;
using UnityEngine.UI;
using Game.Proj.Data;
using Game.Proj.Manager;
using Game.Proj.Game;
using Game.Base;

namespace Game.Proj.UI
{
    /// <summary>
    /// Serves as the level-select menu. Start reads the current game info, fills the title and the
    /// passed/total count, and initializes the scrolling level list for games with a level UI, then
    /// starts the entry animation. The list asks for row contents through EventLevelGridRefresh,
    /// and each row of four items is shown as open, locked or passed for gameChapterSelected. An
    /// open item's click arrives as EventGridClick with a 1-based level number, which is stored in
    /// DataManager before the chapter scene loads.
    /// </summary>
    public class UIViewMenu1 : MonoBehaviour
    {
        public Text m_titleText;
        public Text m_gamePassInfoText;
        public GameObject m_menuGrid;

        GameInfomation gameInfomation;
        /// <summary>
        /// MenuGridRefresh returns early while this is null, and EventGridClick reads its scene and
        /// stores it as the current chapter.
        /// </summary>
        GameChapter gameChapterSelected;

        void Awake()
        {
            Debug.Log("UIViewMenu Awake......注册通用按钮点击");
            EventCenter.AddListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.AddListener<int>((int)EventDefine.EventGridClick, EventGridClick);

            // Row refreshes arrive with the row object and its row index.
            EventCenter.AddListener<GameObject, int>((int)EventDefine.EventLevelGridRefresh, MenuGridRefresh);
        }

        private void OnDestroy()
        {
            EventCenter.RemoveListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.RemoveListener<int>((int)EventDefine.EventGridClick, EventGridClick);

            EventCenter.RemoveListener<GameObject, int>((int)EventDefine.EventLevelGridRefresh, MenuGridRefresh);
        }


        private void Start()
        {
            gameInfomation = DataManager.GetInstance().currentGameInfomation;
            InitTopHeader();
            InitMenu();
            // The entry animation is triggered only after the header and list are set up.
            EventCenter.Broadcast((int)EventDefine.EventAnimationGroup, AnimationGroup.StartEnter);
        }

        private void InitTopHeader()
        {
            if (gameInfomation != null)
            {
                if (m_titleText != null)
                {
                    LanguageParam param = Singleton<LanguageInfo>.instance.getInfo(gameInfomation.gameName);
                    m_titleText.text = param.value;
                }
                if (m_gamePassInfoText != null)
                {
                    // Shows passed/total, for example "12/60".
                    m_gamePassInfoText.text = string.Format("{0}/{1}", GameSaveDataManager.GetInstance().getGamePassCnt(gameInfomation), gameInfomation.totalCnt);
                }
            }
        }

        private void InitMenu()
        {
            if (gameInfomation != null)
            {
                // Only games that use the level UI type get the scrolling list initialized.
                if (gameInfomation.HasUIType(UIUseType.UILevel))
                {
                    if (m_menuGrid != null)
                    {
                        // 上下滑动列表
                        ContentScrollHelper contentHelper = m_menuGrid.GetComponentInChildren<ContentScrollHelper>();
                        if (contentHelper)
                        {
                            contentHelper.init();
                        }
                    }
                }
            }
        }

        void MenuGridRefresh(GameObject obj, int cellIndex)
        {
            Debug.Log("UIViewMenu MenuGridRefresh:" + cellIndex);
            if (gameChapterSelected == null)
            {
                return;
            }
            int maxPassLevel = GameSaveDataManager.GetInstance().getMaxPassLevel(gameChapterSelected);
            // AllOpenLevel chapters open every level by treating the whole count as passed.
            if (gameChapterSelected.chapterLevelType == LevelType.AllOpenLevel)
            {
                maxPassLevel = gameChapterSelected.chapterLevelCnt;
            }

            // Four items per row: row 2, item 1 is 0-based index 9, shows "10", and sends id 10
            // when clicked.
            int maxPerLineCnt = 4;
            for (int i = 0; i < maxPerLineCnt; i++)
            {
                int currentCellIndex = cellIndex * maxPerLineCnt + i;
                Transform LevelItemNode = obj.transform.Find(string.Format("LevelItem{0}", i));
                if (LevelItemNode == null)
                {
                    continue;
                }

                // Items beyond the chapter's end are hidden; with 10 levels, row 2 items 2 and 3
                // (indices 10 and 11) are hidden.
                if (currentCellIndex >= gameChapterSelected.chapterLevelCnt)
                {
                    LevelItemNode.gameObject.SetActive(false);
                    continue;
                }

                LevelItemNode.gameObject.SetActive(true);
                // Open when the 0-based index is at most maxPassLevel; maxPassLevel 3 opens the
                // first four items.
                bool isLevelOpenFlag = currentCellIndex <= maxPassLevel;
                Transform transformNum = LevelItemNode.transform.Find(string.Format("LevelNum{0}", i));
                if (transformNum)
                {
                    Text levelNumText = transformNum.GetComponent<Text>();
                    if (levelNumText)
                    {
                        // Locked items hide the number text and show the Lock child instead.
                        levelNumText.gameObject.SetActive(isLevelOpenFlag);
                        if (isLevelOpenFlag)
                        {
                            levelNumText.text = string.Format("{0}", cellIndex * maxPerLineCnt + i + 1);
                        }
                    }
                }
                transformNum = LevelItemNode.transform.Find(string.Format("Lock{0}", i));
                if (transformNum)
                {
                    transformNum.gameObject.SetActive(!isLevelOpenFlag);
                }
                transformNum = LevelItemNode.transform.Find(string.Format("Select{0}", i));
                if (transformNum)
                {
                    // The Select mark uses the 1-based level number, since isLevelPass takes
                    // currentCellIndex + 1.
                    transformNum.gameObject.SetActive(GameSaveDataManager.GetInstance().isLevelPass(gameChapterSelected, currentCellIndex + 1));
                }

                // This row object may be reused, so a locked item clears the click setup it had.
                if (isLevelOpenFlag)
                {
                    ButtonClick buttonClick = LevelItemNode.transform.GetComponentInChildren<ButtonClick>();
                    if (buttonClick)
                    {
                        buttonClick.eventType = EventDefine.EventGridClick;
                        // eventIdExt carries the 1-based level number that EventGridClick receives
                        // as eventId.
                        buttonClick.eventIdExt = currentCellIndex + 1;
                    }
                }
                else
                {
                    ButtonClick lockedClick = LevelItemNode.transform.GetComponentInChildren<ButtonClick>();
                    if (lockedClick)
                        lockedClick.eventType = EventDefine.NoEvent;
                }
            }

        }


        public void CommonEvent(CommonEventEnum eventType)
        {
            Debug.Log("UIViewMenu CommonEvent:" + eventType.ToString());
            if (eventType == CommonEventEnum.MenuToStart)
            {
                // MenuToStart always returns to the "Start_Total" scene.
                Singleton<SceneController>.instance.DirectLoadScene("Start_Total", false);
            }
        }

        public void EventGridClick(int eventId)
        {
            Debug.Log("UIViewMenu MenuEvent:" + eventId);
            DataManager.GetInstance().currentGameChapter = gameChapterSelected;
            // The eventId is 1-based and becomes currentLevelIndex as is, which the level view
            // then increments and compares with chapterLevelCnt.
            DataManager.GetInstance().currentLevelIndex = eventId;
            // The load mode is set before the scene load so the level is read from map XML info.
            DataManager.GetInstance().loadModel = MapLoadType.MapInfoXml;
            string sceneName = gameChapterSelected.gameScene;
            Singleton<SceneController>.instance.DirectLoadScene(sceneName, false);
        }


    }

}
