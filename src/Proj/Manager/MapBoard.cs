/*
 * Acts as the live map manager, taking over the shared MapHelper singleton and turning game events
 * into calls on its virtual map methods. Awake subscribes to reset, hint, load-map and undo
 * events, and OnDestroy removes the same handlers. The state property broadcasts each change to
 * the UI. Winning can be delayed through a coroutine that first blocks resets, then saves the
 * level pass and announces the pass state. Board and grid prefabs come from m_prefabeDic, which
 * LoadPrefab fills from the current game's bundle and LoadBoard and GetGridPrefabe read by key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Game;
using Game.Proj.UI;

namespace Game.Proj.Manager
{
    public class MapBoard : MapHelper
    {
        /// <summary>
        /// Prefab cache keyed by scene name, board id or "gameId_simpleId". LoadPrefab and
        /// GetGridPrefabe use it without a null check, so it must be assigned before either is
        /// called; LoadBoard skips lookups while it is null.
        /// </summary>
        public Dictionary<string, GameObject> m_prefabeDic;
        /// <summary>
        /// Key of the prefab the last LoadBoard picked, either the level's scene attribute or the
        /// configured board id.
        /// </summary>
        protected string m_boardMapName;

        /// <summary>
        /// The cast succeeds only when the singleton instance really is a MapBoard; otherwise it
        /// throws InvalidCastException.
        /// </summary>
        public static MapBoard instanceMe()
        {
            return (MapBoard)Singleton<MapHelper>.instance;
        }

        protected override void Awake()
        {
            base.Awake();
            // Each handler added here is removed in OnDestroy with the same delegate, so a
            // destroyed board gets no more events; LoadMap binds to the parameterless overload
            // because this event carries no arguments.
            EventCenter.AddListener((int)EventDefine.EventGameReset, ResetLayer);
            EventCenter.AddListener((int)EventDefine.EventGameHint, HintAnswer);
            EventCenter.AddListener((int)EventDefine.EventGameLoadMap, LoadMap);
            EventCenter.AddListener((int)EventDefine.EventGameUndo, Undo);
        }

        protected override void OnDestroy()
        {
            EventCenter.RemoveListener((int)EventDefine.EventGameReset, ResetLayer);
            EventCenter.RemoveListener((int)EventDefine.EventGameHint, HintAnswer);
            EventCenter.RemoveListener((int)EventDefine.EventGameLoadMap, LoadMap);
            EventCenter.RemoveListener((int)EventDefine.EventGameUndo, Undo);
            base.OnDestroy();
        }

        #region 游戏状态

        /// <summary>
        /// Writing this field directly changes state silently; writing m_gameState also broadcasts
        /// EventShowOperLayer so the UI views switch panels.
        /// </summary>
        public GameTranLayerState gameState;
        public GameTranLayerState m_gameState
        {
            set
            {
                gameState = value;
                // UI显示层
                EventCenter.Broadcast<GameTranLayerState>((int)EventDefine.EventShowOperLayer, value);
            }
            get { return gameState; }
        }


        public void ResetLayer()
        {
            // While a win is pending, resets are ignored, so the board cannot be rebuilt before
            // WinGame runs.
            if (gameState == GameTranLayerState.eTranGameWaitChange)
            {
                return;
            }
            ResetMap();
        }



        public void Undo()
        {
            UndoMap();
        }

        public void WinGameDelay(float delayTime)
        {
            // Set through the field, not the property, so no UI broadcast happens here; the state
            // only blocks ResetLayer until WinGame replaces it.
            gameState = GameTranLayerState.eTranGameWaitChange;
            StartCoroutine(WinDelay(delayTime));
        }

        private IEnumerator WinDelay(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);

            WinGame();
        }

        public void WinGame()
        {
            GameSaveDataManager.DetailData detailData = new GameSaveDataManager.DetailData();
            detailData.levelId = DataManager.GetInstance().currentLevelIndex;
            // The pass is saved for the current chapter and level before the state changes, so the
            // UI that reacts to the broadcast sees the updated progress.
            GameSaveDataManager.GetInstance().doLevelPassDetail(DataManager.GetInstance().currentGameChapter, detailData, true);
            Singleton<SoundManager>.instance.PlaySound("New");
            // Going through the property broadcasts the pass state, which the UIViewGame views
            // answer with their win panel, ad and animation.
            m_gameState = GameTranLayerState.eTranGameLevelPass;
        }

        #endregion 游戏状态

        #region Edit
        public void LoadEdit(MapHelper mapHelper, string definePath = "")
        {
            if (EditItem.Editinstance() != null) EditItem.Editinstance().mapHelper = mapHelper;
        }

        #endregion Edit

        #region 动态改变模型加载

        // Load 板子
        public void LoadBoard(string boardSceneName, out GameObject boardOut)
        {
            // Default board height is 0.5 above the parent's origin.
            Vector3 boardPosition = new Vector3(0, 0.5f, 0);
            LoadBoard(boardSceneName, boardPosition, out boardOut);
        }

        // Load 板子
        public void LoadBoard(string boardSceneName, Vector3 boardPosition, out GameObject boardOut)
        {
            // 得到游戏地图场景信息
            XmlElement levelMapInfo = MapManager.GetInstance().GetLevelMapInfo();

            // Prefab choice order: the level XML's "scene" attribute first, then
            // DataManager.boardPrefabeId. Example: scene="A" with key "A" cached uses A; if "A" is
            // not cached, the configured board id is tried.
            GameObject boardOutLevel = null;
            //判断场景个性化
            if (levelMapInfo != null && m_prefabeDic != null)
            {
                XmlAttribute xmlAttr = levelMapInfo.GetAttributeNode("scene");
                if (xmlAttr != null && m_prefabeDic.TryGetValue(xmlAttr.InnerText, out GameObject gameObjectPrefabe))
                {
                    m_boardMapName = xmlAttr.InnerText;
                    // boardSceneName is reused as the child name, so the next load finds and
                    // replaces this board.
                    LoadBoard(boardSceneName, gameObjectPrefabe, out boardOutLevel);
                }
            }
            if (boardOutLevel == null && m_prefabeDic != null)
            {
                // 得到配置的变化的BOARD
                string boardPrefabeId = DataManager.GetInstance().boardPrefabeId;
                if (m_prefabeDic.TryGetValue(boardPrefabeId, out GameObject gameObjectPrefabe))
                {
                    m_boardMapName = boardPrefabeId;
                    LoadBoard(boardSceneName, gameObjectPrefabe, out boardOutLevel);
                }
            }

            boardOut = boardOutLevel;
            boardOutLevel.transform.localPosition = boardPosition;
        }


        // Load 板子
        public void LoadBoard(string boardName, GameObject prefabeBoard, out GameObject board)
        {
            // 清除原有板子
            Transform lastBoard = transform.Find(boardName);
            // Any child with the same name is removed first; Unity's Destroy is deferred to the
            // end of the frame, so the old board still exists until then.
            if (lastBoard != null)
            {
                Destroy(lastBoard.gameObject);
            }
            // 加载板子
            /*改造成 加预制体 */
            GameObject goBoard = null;
            if (prefabeBoard)
            {
                goBoard = Instantiate(prefabeBoard);
                if (goBoard)
                {
                    goBoard.name = boardName;
                    // worldPositionStays is false, so the prefab's local transform is kept
                    // relative to this object.
                    goBoard.transform.SetParent(this.transform, false);
                }
            }

            board = goBoard;
        }


        public void GetGridPrefabe(int simpleId, out GameObject gridPrefabe)
        {
            GameInfomation gameInfomation = DataManager.GetInstance().currentGameInfomation;

            // Key example: gameId 3 and simpleId 12 give "3_12".
            string preId = "";
            preId += gameInfomation.gameId.ToString();
            preId += "_";
            preId += simpleId.ToString();

            // gridPrefabe comes back null when no such key is cached.
            m_prefabeDic.TryGetValue(preId, out gridPrefabe);
        }


        public void LoadPrefab(string keyId, string prefabName)
        {
            GameInfomation gameInfomation = DataManager.GetInstance().currentGameInfomation;
            // Loads from the current game's bundle; only a successful load is cached, and
            // Dictionary.Add throws if keyId is already present.
            GameObject goPrefab = ResManager.GetInstance().LoadRes<GameObject>(prefabName, gameInfomation.GetBunndleName(), 0);
            if (goPrefab)
            {
                m_prefabeDic.Add(keyId, goPrefab);
            }
            Debug.Log("MapBoard LoadPrefab prefabName:" + prefabName + " res:" + goPrefab);
        }

        #endregion 动态改变模型加载
    }
}
