/*
 * Lets the player drag groups of puzzle pieces across a board grid and detects when every answer
 * cell is filled. Pieces are grouped by their editerModel: pressing a piece lifts its whole group
 * out of m_gridInnerInfo, dragging moves the group inside a clamped range while CheckGrid snaps it
 * to the last free cells, and releasing reconnects it and updates the win count. Answer XML writes
 * digits into the front cell sprites' tags, and each hint step marks the back cell sprites for one
 * group at a time. An edit mode creates or changes pieces per cell, and GetMapInfo and LoadMap
 * save and rebuild the layout as digit strings.
 */
using Game.Base;
using Game.Proj.Data;
using Game.Proj.UI;
using Game.Proj.Manager;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj.Game {
    /// <summary>
    /// 板的控制
    /// </summary>
    [RequireComponent(typeof(Board))]
    public class FKPingTuBoard : MonoBehaviour {
        /// <summary>
        /// Only BoardSixPingTu changes behaviour here: it adds a half-cell allowance to the
        /// horizontal drag range computed in Pressed.
        /// </summary>
        public BoardType10212 m_boardType10212;

        /// <summary>
        /// Taken from the required Board component in Awake; it does the coordinate work (touch to
        /// cell, cell to position, snapping) for every method below.
        /// </summary>
        private Board m_board;
        /// <summary>
        /// Indexed [x][y] with sizes m_board.m_gridCnt.x by m_gridCnt.y; a cell holds the piece
        /// standing on it or null. Pressed empties the cells of a lifted group and Released fills
        /// them again.
        /// </summary>
        private List<List<FKPingTu>> m_gridInnerInfo;                   //grid 
        /// <summary>
        /// Groups pieces by editerModel. Only non-hint connections add to it, so a piece enters its
        /// list when created or when ResetMe reconnects everything, and dragging never adds it
        /// twice.
        /// </summary>
        private Dictionary<int, List<FKPingTu>> m_gridInnerMap;         //五边星 map
        public Sprite m_gridBackSprite;
        public Sprite m_gridType1;
        public Sprite m_gridType2;
        public GameObject m_gridBackRoot;
        public GameObject m_gridFrontRoot;
        public GameObject m_gameHints;
        public GameObject m_gameAnswers;
        public GameObject m_gameGrids;
        private GameObject m_prefabFKPingTu;
        private GameObject m_prefabHint;
        /// <summary>
        /// One hidden back sprite per cell; its ObjectTag is 1 on cells marked by the current hint
        /// step and 0 otherwise.
        /// </summary>
        private List<List<GameObject>> m_lineSpritesRow;             //boardQipan one!
        /// <summary>
        /// One checkerboard front sprite per cell; its ObjectTag holds the answer digit loaded for
        /// that cell, and a value above 0 marks a target cell.
        /// </summary>
        private List<List<GameObject>> m_lineSpritesCol;             //boardQipan two!

        /// <summary>
        /// Pieces of the group being dragged, in the order Pressed found them.
        /// </summary>
        private List<FKPingTu> m_gridVector;         //grids touch
        /// <summary>
        /// Holds 2n entries for n dragged pieces: entries 0..n-1 are the start positions and
        /// entries n..2n-1 the last valid snapped positions that Released applies. CheckGrid(1)
        /// creates the second half.
        /// </summary>
        private List<Vector3> m_pipeMoveGridPath;    //grids touch move path
        private bool m_isTouch;                      //only once
        private Vector2 m_touchPointBegin;           //move beginPoint
        /// <summary>
        /// Pressed first stores the group's lowest and highest column here, then turns them into
        /// the allowed horizontal drag offset, minimum in x and maximum in y; m_gridYRange does the
        /// same for rows.
        /// </summary>
        private Vector2 m_gridXRange;                //move range
        private Vector2 m_gridYRange;                //move range

        /// <summary>
        /// Count of dropped pieces that landed on target cells; Pressed subtracts pieces lifted off
        /// target cells, so dropping them again does not count twice.
        /// </summary>
        private int m_rightLength;                   //right grid~~
        private bool m_isOnHint;                     //isOnHint?
        /// <summary>
        /// Number of cells marked by the current hint step; Released compares it with how many
        /// dropped pieces landed on marked cells.
        /// </summary>
        private int m_tmpStep;
        /// <summary>
        /// Number of target cells that were empty when the answer loaded; the game is won once
        /// m_rightLength reaches it.
        /// </summary>
        private int m_leftLength;                    //answer grid
        /// <summary>
        /// Answer digit of the current hint step; its pieces are the group whose edit model is
        /// m_pathIndex + 100.
        /// </summary>
        private int m_pathIndex;                    //answer header path
        /// <summary>
        /// Index d holds the number of answer cells tagged with digit d; HintAnswer skips digits
        /// whose count is 0.
        /// </summary>
        private List<int> m_gridHeader;             //answer path header
        /// <summary>
        /// Unity calls OnEnable before Start on first activation, so this flag keeps the input
        /// handlers from being added twice.
        /// </summary>
        private bool m_isStarted = false;
        private void Awake() {
            Debug.Log("FKPingTuBoard Awake()......");
            GameInfomation gameInfomation = DataManager.GetInstance().currentGameInfomation;
            // Any other game id leaves both prefabs null, which makes CreateTarget do nothing.
            if (gameInfomation.gameId == 10212) {
                m_prefabFKPingTu = ResManager.GetInstance().LoadRes<GameObject>("G10212/Prefabs/FKPingTu.prefab", gameInfomation.GetBunndleName());
                m_prefabHint = ResManager.GetInstance().LoadRes<GameObject>("G10212/Prefabs/FKHint.prefab", gameInfomation.GetBunndleName());
            } else if (gameInfomation.gameId == 10203) {
                m_prefabFKPingTu = ResManager.GetInstance().LoadRes<GameObject>("G10203/Prefabs/SixPingTu.prefab", gameInfomation.GetBunndleName());
                m_prefabHint = ResManager.GetInstance().LoadRes<GameObject>("G10203/Prefabs/SixHint.prefab", gameInfomation.GetBunndleName());
            }

            // Must be set before ClearGridConnectInfo runs, because that method sizes the cell
            // table from m_board.m_gridCnt.
            if (m_board == null) {
                m_board = GetComponent<Board>();
            }
            if (m_gridInnerMap == null) {
                m_gridInnerMap = new Dictionary<int, List<FKPingTu>>();
            }
            if (m_gridVector == null) {
                m_gridVector = new List<FKPingTu>();
            }
            if (m_pipeMoveGridPath == null) {
                m_pipeMoveGridPath = new List<Vector3>();
            }
            if (m_gridHeader == null) {
                m_gridHeader = new List<int>();
            }
            ClearGridConnectInfo();
        }

        /// <summary>
        /// OnDisable turns the shared InputController off, so it is switched back on before
        /// subscribing. PressedEdite is subscribed only if an EditItem exists at this moment.
        /// </summary>
        private void AddTouch() {
            Debug.Log("FKPingTuBoard OnEnable()......");
            if (!InputController.instance.isActiveAndEnabled) {
                InputController.instance.enabled = true;
            }
            InputController.instance.pressed += Pressed;
            InputController.instance.dragged += Dragged;
            InputController.instance.released += Released;
            if (EditItem.Editinstance() != null) {      //编辑模式
                InputController.instance.pressed += PressedEdite;
            }
            Debug.Log("FKPingTuBoard OnEnable()......end");
        }

        // Start adds the handlers the first time. This adds them back when the board is enabled
        // again after OnDisable removed them.
        void OnEnable() {
            if (m_isStarted) {
                AddTouch();
            }
        }

        /// <summary>
        /// Unsubscribes the handlers added by AddTouch and turns the shared InputController off.
        /// </summary>
        void OnDisable() {
            InputController.instance.pressed -= Pressed;
            InputController.instance.dragged -= Dragged;
            InputController.instance.released -= Released;
            if (EditItem.Editinstance() != null) {      //编辑模式
                InputController.instance.pressed -= PressedEdite;
            }
            InputController.instance.enabled = false;
        }
        /// <summary>
        /// Order matters: the cell sprites must exist before LoadAnswer writes answer tags into
        /// them, and ResetMe then connects the pieces to the board.
        /// </summary>
        void Start() {
            m_isStarted = true;
            AddTouch();
            CreateGridsBack();
            CreateGridsFront();
            XmlElement mapAnswer = AnswerManager.GetInstance().GetLevelMapInfo();
            if (mapAnswer != null) {
                LoadAnswer(mapAnswer);
            }
            ResetMe();
        }

        /// <summary>
        /// The input handlers ignore everything unless the state is eTranWaiteAnswer, so the state
        /// is eTranEnter while counters reset and pieces reconnect, and it switches back only at
        /// the end.
        /// </summary>
        public void ResetMe() {
            MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranEnter;      //动画播放状态
            m_isTouch = false;
            m_pathIndex = 0;
            m_isOnHint = false;
            m_rightLength = 0;
            m_tmpStep = 0;
            ConnectAllChildFkPintTuToMe();
            MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranWaiteAnswer;      //动画播放状态
        }

        /// <summary>
        /// 清理正在链接到面板上的FKPingTu信息
        /// </summary>
        public void ClearGridConnectInfo() {
            // The first call builds an m_gridCnt.x by m_gridCnt.y table of nulls; later calls keep
            // the lists and only null every cell.
            if (m_gridInnerInfo == null) {
                m_gridInnerInfo = new List<List<FKPingTu>>();
                for (int i = 0; i < m_board.m_gridCnt.x; i++) {
                    List<FKPingTu> values = new List<FKPingTu>();
                    m_gridInnerInfo.Add(values);
                    for (int j = 0; j < m_board.m_gridCnt.y; j++) {
                        values.Add(null);
                    }
                }
            } else {
                for (int i = 0; i < m_gridInnerInfo.Count; i++) {
                    for (int j = 0; j < m_gridInnerInfo[i].Count; j++) {
                        m_gridInnerInfo[i][j] = null;
                    }
                }
            }
        }
        /// <summary>
        /// 将场景上先摆放的的FKPingTu链接到这块面板上
        /// </summary>
        private void ConnectAllChildFkPintTuToMe() {
            // Rebuilds both the cell table and the group map from the pieces under m_gameGrids, so
            // each connected piece is listed once in its group.
            ClearGridConnectInfo();
            m_gridInnerMap.Clear();
            for (int i = 0; i < m_gameGrids.transform.childCount; i++) {
                Transform tran = m_gameGrids.transform.GetChild(i);
                // Children without a GridInfo are skipped; each piece's editerModel becomes its
                // group key.
                if (tran && tran.GetComponent<GridInfo>() != null) {
                    FKPingTu fkPtInfo = tran.GetComponent<FKPingTu>();
                    if (fkPtInfo) {
                        fkPtInfo.ResetMe();
                    }
                    DoConnectGridToBoard(tran, fkPtInfo.editerModel);
                }
            }
        }
        /// <summary>
        /// Board.ConnectGridToBoard must accept the GridInfo before the piece is recorded, and the
        /// cell comes from gridInfo.gridIndex. With isHint true the group map is left alone, which
        /// is how Released reconnects pieces that are already in their group list.
        /// </summary>
        private void DoConnectGridToBoard(Transform tran, int editModel, bool isHint = false) {
            GridInfo gridInfo = tran.GetComponent<GridInfo>();
            if (m_board.ConnectGridToBoard(gridInfo) && gridInfo != null) {
                FKPingTu fkPtInfo = tran.GetComponent<FKPingTu>();
                if (fkPtInfo) {
                    m_gridInnerInfo[(int)gridInfo.gridIndex.x][(int)gridInfo.gridIndex.y] = fkPtInfo;
                    if (!isHint) {
                        List<FKPingTu> outValue;
                        if (m_gridInnerMap.TryGetValue(editModel, out outValue)) {
                            outValue.Add(fkPtInfo);
                        } else {
                            outValue = new List<FKPingTu>();
                            outValue.Add(fkPtInfo);
                            m_gridInnerMap.Add(editModel, outValue);
                        }
                    }
                }
            }
        }

        //创建背景的游戏格子：
        private void CreateGridsBack() {
            // Builds one back sprite per cell at that cell's board position; each gets an
            // ObjectTag that HintAnswer later uses as the hint mark.
            if (m_lineSpritesRow == null) {
                m_lineSpritesRow = new List<List<GameObject>>();
            }
            string name = "GridBack";
            for (int i = 0; i < m_board.m_gridCnt.x; i++) {
                List<GameObject> lines = new List<GameObject>();
                for (int j = 0; j < m_board.m_gridCnt.y; j++) {
                    GameObject line = new GameObject();
                    line.name = name + "_" + i.ToString() + "_" + j.ToString();
                    SpriteRenderer lineSprite = line.AddComponent<SpriteRenderer>();
                    lineSprite.sprite = m_gridBackSprite;
                    line.transform.SetParent(m_gridBackRoot.transform, false);
                    Vector3 boardPos = line.transform.localPosition;
                    m_board.GridIndexToBoardPosition(i, j, out boardPos);
                    // The back layer sits at depth 0, while pieces created by CreateTarget sit at
                    // z -1.
                    boardPos.z = 0;
                    line.transform.localPosition = boardPos;
                    line.AddComponent<ObjectTag>();
                    // Stays hidden until LoadAnswer activates the cells whose answer digit is
                    // above 0.
                    line.SetActive(false);
                    lines.Add(line);
                }
                m_lineSpritesRow.Add(lines);
            }
        }

        /// <summary>
        /// Builds one visible front sprite per cell in a checkerboard; each ObjectTag later
        /// receives the answer digit from LoadAnswer.
        /// </summary>
        private void CreateGridsFront() {
            if (m_lineSpritesCol == null) {
                m_lineSpritesCol = new List<List<GameObject>>();
            }
            string name = "GridFront";
            int singleDouble = 0;
            for (int i = 0; i < m_board.m_gridCnt.x; i++) {
                List<GameObject> lines = new List<GameObject>();
                // Parity starts at i % 2 and rises by one per column, so cell (i, j) uses
                // m_gridType1 when i + j is even: (0,0) gets type1, (0,1) type2, (1,0) type2 and
                // (1,1) type1.
                singleDouble = i % 2;
                for (int j = 0; j < m_board.m_gridCnt.y; j++) {
                    GameObject line = new GameObject();
                    line.name = name + "_" + i.ToString() + "_" + j.ToString();
                    SpriteRenderer lineSprite = line.AddComponent<SpriteRenderer>();
                    lineSprite.sprite = (singleDouble % 2 == 0) ? m_gridType1 : m_gridType2;
                    line.transform.SetParent(m_gridFrontRoot.transform, false);
                    Vector3 boardPos = line.transform.localPosition;
                    m_board.GridIndexToBoardPosition(i, j, out boardPos);
                    line.transform.localPosition = boardPos;
                    line.AddComponent<ObjectTag>();
                    lines.Add(line);
                    singleDouble++;
                }
                m_lineSpritesCol.Add(lines);
            }
        }
        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="pointerActionInfo"></param>
        public void Pressed(PointerActionInfo pointerActionInfo) {
            // Touches are ignored during transitions and in edit mode, where PressedEdite handles
            // them instead.
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer) {
                return;     //动画播放间隙
            }
            if (EditItem.Editinstance() != null && EditItem.Editinstance().IsEditeModel()) {
                return;     //编辑模式
            }
            Vector2 mouseToCamera;
            Vector3 realCameraPosition;
            int gridX;
            int gridY;
            Vector2 gridPos;
            bool isInBorad = m_board.TouchBoard(pointerActionInfo, out mouseToCamera, out realCameraPosition, out gridX, out gridY, out gridPos);
            Debug.Log("FKPingTuBoard Pressed [" + gridX + "," + gridY + "]......");
            if (isInBorad) {
                // State from the previous drag is cleared first; a press on an empty cell leaves
                // m_isTouch false, so Dragged and Released then do nothing.
                m_gridVector.Clear();
                m_pipeMoveGridPath.Clear();
                m_isTouch = false;
                if (m_gridInnerInfo[gridX][gridY] != null) {            //已经摆放好的点
                    m_touchPointBegin = mouseToCamera;
                    m_isTouch = true;
                    // Every piece sharing this editerModel moves together as one group.
                    int editModel = m_gridInnerInfo[gridX][gridY].GetComponent<FKPingTu>().editerModel;
                    m_gridXRange.x = gridX;
                    m_gridXRange.y = gridX;
                    m_gridYRange.x = gridY;
                    m_gridYRange.y = gridY;
                    float subValueX = 0;
                    float subValueY = 0;
                    bool isAdded = false;
                    bool isYAdded = false;
                    // Scans every cell; for each piece of the group it records the piece and its
                    // start position, widens the column and row bounds, and frees the cell.
                    for (int i = 0; i < m_gridInnerInfo.Count; i++) {
                        for (int j = 0; j < m_gridInnerInfo[i].Count; j++) {
                            if (m_gridInnerInfo[i][j] != null && m_gridInnerInfo[i][j].GetComponent<FKPingTu>().editerModel == editModel) {
                                m_gridVector.Add(m_gridInnerInfo[i][j]);
                                m_pipeMoveGridPath.Add(m_gridInnerInfo[i][j].transform.localPosition);
                                if (i <= m_gridXRange.x) {
                                    // On a BoardSixPingTu board, subValueX becomes 0 or half a
                                    // cell width depending on whether pieces in the lowest column
                                    // have even or odd j, odd giving the half cell; isAdded, once
                                    // set by an even j, stops later pieces in that column from
                                    // changing it.
                                    if (m_boardType10212 == BoardType10212.BoardSixPingTu) {
                                        if (i == m_gridXRange.x) {
                                            if (!isAdded) {
                                                if (j % 2 == 0) {
                                                    isAdded = true;
                                                    subValueX = 0;
                                                } else {
                                                    subValueX = m_board.m_gridSize.x * 0.5f;
                                                }
                                            }
                                        } else {
                                            subValueX = (j % 2 == 1) ? m_board.m_gridSize.x * 0.5f : 0;
                                            isAdded = false;
                                        }
                                    }
                                    m_gridXRange.x = i;
                                }
                                if (i >= m_gridXRange.y) {
                                    // The highest column mirrors this in subValueY with the
                                    // parities swapped: even j gives half a cell width and odd j
                                    // gives 0 and locks it through isYAdded. The half uses
                                    // m_gridSize.x because it widens the horizontal range.
                                    if (m_boardType10212 == BoardType10212.BoardSixPingTu) {
                                        if (i == m_gridXRange.y) {
                                            if (!isYAdded) {
                                                if (j % 2 == 1) {
                                                    isYAdded = true;
                                                    subValueY = 0;
                                                } else {
                                                    subValueY = m_board.m_gridSize.x * 0.5f;
                                                }
                                            }
                                        } else {
                                            subValueY = (j % 2 == 0) ? m_board.m_gridSize.x * 0.5f : 0;
                                            isYAdded = false;
                                        }
                                    }
                                    m_gridXRange.y = i;
                                }
                                if (j < m_gridYRange.x) {
                                    m_gridYRange.x = j;
                                }
                                if (j > m_gridYRange.y) {
                                    m_gridYRange.y = j;
                                }
                                // Freed so CheckGrid sees these cells as empty and Released can
                                // reconnect the pieces wherever they land.
                                m_gridInnerInfo[i][j] = null;
                                // Lifting a piece off a target cell takes back the point it
                                // earned; Released adds it again if the piece lands on a target
                                // cell.
                                if (m_lineSpritesCol[i][j].GetComponent<ObjectTag>().objectTag > 0) {
                                    m_rightLength--;
                                }
                            }
                        }
                    }
                    // Bounds become drag offsets in board units. Example: 6 columns of width 1 and
                    // a group in columns 2..3 with no allowance give an x range of -2 to (6 - 3 -
                    // 1) = 2, so the group can slide two cells either way. Rows use m_gridSize.y
                    // and get no allowance.
                    m_gridXRange.x = -m_gridXRange.x * m_board.m_gridSize.x - subValueX;
                    m_gridXRange.y = ((m_board.m_gridCnt.x - m_gridXRange.y - 1) * m_board.m_gridSize.x) + subValueY;
                    m_gridYRange.x = -m_gridYRange.x * m_board.m_gridSize.y;
                    m_gridYRange.y = (m_board.m_gridCnt.y - m_gridYRange.y - 1) * m_board.m_gridSize.y;
                    // Doubles m_pipeMoveGridPath so the snapped half starts equal to the start
                    // positions; a release without any valid move puts the pieces back where they
                    // were.
                    CheckGrid(1, mouseToCamera);
                    //移动声音
                    Singleton<SoundManager>.instance.PlaySound("Grid");
                }
            }
        }
        /// <summary>
        /// 鼠标拖拽事件
        /// </summary>
        /// <param name="pointerActionInfo"></param>
        public void Dragged(PointerActionInfo pointerActionInfo) {
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer) {
                return;     //动画播放间隙
            }
            if (EditItem.Editinstance() != null && EditItem.Editinstance().IsEditeModel()) {
                return;     //编辑模式
            }
            Vector2 mouseToCamera;
            Vector3 realCameraPosition;
            int gridX;
            int gridY;
            Vector2 gridPos;
            bool isInBorad = m_board.TouchBoard(pointerActionInfo, out mouseToCamera, out realCameraPosition, out gridX, out gridY, out gridPos);
            Debug.Log("FKPingTuBoard Dragged [" + gridX + "," + gridY + "]......");
            // Ignored unless Pressed lifted a group, and also while the pointer is off the board.
            if (isInBorad && m_isTouch) {
                // Clamps the pointer so its offset from the press point stays inside the ranges
                // from Pressed, keeping the whole group over the board.
                if (mouseToCamera.x - m_touchPointBegin.x < m_gridXRange.x) {
                    mouseToCamera.x = m_touchPointBegin.x + m_gridXRange.x;
                }
                if (mouseToCamera.x - m_touchPointBegin.x > m_gridXRange.y) {
                    mouseToCamera.x = m_touchPointBegin.x + m_gridXRange.y;
                }
                if (mouseToCamera.y - m_touchPointBegin.y < m_gridYRange.x) {
                    mouseToCamera.y = m_touchPointBegin.y + m_gridYRange.x;
                }
                if (mouseToCamera.y - m_touchPointBegin.y > m_gridYRange.y) {
                    mouseToCamera.y = m_touchPointBegin.y + m_gridYRange.y;
                }
                // Pieces follow the pointer freely from their start positions; snapping to cells
                // is applied only on release.
                for (int i = 0; i < m_gridVector.Count; i++) {
                    Vector3 tempPoint = m_gridVector[i].transform.localPosition;
                    tempPoint.x = m_pipeMoveGridPath[i].x + (mouseToCamera.x - m_touchPointBegin.x);
                    tempPoint.y = m_pipeMoveGridPath[i].y + (mouseToCamera.y - m_touchPointBegin.y);
                    m_gridVector[i].transform.localPosition = tempPoint;
                }
                //判断这个鼠标位置是否能放下这个网格块
                CheckGrid(2, mouseToCamera);
            }
        }
        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        /// <param name="pointerActionInfo"></param>
        public void Released(PointerActionInfo pointerActionInfo) {
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer) {
                return;     //动画播放间隙
            }
            if (EditItem.Editinstance() != null && EditItem.Editinstance().IsEditeModel()) {
                return;     //编辑模式
            }
            // m_isTouch is cleared first, so a second release does nothing.
            if (m_isTouch) {                                //和前面的选择点对应
                m_isTouch = false;
                int numVal = 0;
                for (int i = 0; i < m_gridVector.Count; i++) {
                    // Uses the snapped half of m_pipeMoveGridPath filled by CheckGrid, not the
                    // free drag position.
                    m_gridVector[i].transform.localPosition = m_pipeMoveGridPath[i + m_gridVector.Count];       //重新计算一遍吸附后的真实位置
                    // isHint true leaves the group map unchanged, because these pieces are already
                    // in their group's list.
                    DoConnectGridToBoard(m_gridVector[i].transform, m_gridVector[i].editerModel, true);         //面板上连接新位置信息，暂时没有提高hint高亮

                    m_gridVector[i].ShowPingtu(2, m_pipeMoveGridPath[i + m_gridVector.Count]);                   //为5、6边星陪的
                    Vector2 gridPos = m_gridVector[i].GetComponent<GridInfo>().gridIndex;
                    // A back sprite tag of 1 means the current hint step marked this cell; numVal
                    // counts dropped pieces on such cells while a hint is active.
                    int answerTag = m_lineSpritesRow[(int)gridPos.x][(int)gridPos.y].GetComponent<ObjectTag>().objectTag;
                    if (m_isOnHint && answerTag != 0) {         //满足提示
                        numVal++;
                    }
                    // The front tag is the answer digit; any positive digit counts toward
                    // m_rightLength, whatever group the piece belongs to.
                    answerTag = m_lineSpritesCol[(int)gridPos.x][(int)gridPos.y].GetComponent<ObjectTag>().objectTag;
                    if (answerTag > 0) {                   //过关
                        m_rightLength++;
                    }
                }
                //放下声音
                if (m_gridVector.Count > 0) {
                    Singleton<SoundManager>.instance.PlaySound("Grid");
                }
                //逐步提示正确
                if (m_tmpStep > 0 && m_tmpStep == numVal && m_gridVector.Count == numVal && m_isOnHint) {
                    List<FKPingTu> fkPtVectors;
                    if (m_gridInnerMap.TryGetValue(m_pathIndex + 100, out fkPtVectors)) {
                        for (int i = 0; i < fkPtVectors.Count; i++) {
                            fkPtVectors[i].ShowPingtu(4, fkPtVectors[i].m_answerPos);
                        }
                    }
                    m_pathIndex++;
                    // After the last digit, hints turn off; otherwise HintAnswer marks the next
                    // digit without charging again, since m_isOnHint is still true.
                    if (m_pathIndex >= m_gridHeader.Count) {        //最后一步提示
                        m_isOnHint = false;
                    } else {                                         //下一步提示
                        HintAnswer();
                    }
                }
                //过关
                if (m_rightLength >= m_leftLength && m_rightLength > 0) {
                    Debug.Log("Check Pingtu Win...");
                    MapBoard.instanceMe().WinGame();
                }
            }
        }

        /// <summary>
        /// 编辑模式：鼠标点击事件（新建粒子对象）
        /// </summary>
        /// <param name="pointerActionInfo"></param>
        public void PressedEdite(PointerActionInfo pointerActionInfo) {
            // Edit-mode counterpart of Pressed; it acts only while the EditItem reports edit mode.
            if (EditItem.Editinstance() == null) {
                return;
            }
            if (EditItem.Editinstance().IsEditeModel()) {           //编辑模式
                Vector2 mouseToCamera;
                Vector3 realCameraPosition;
                int gridX;
                int gridY;
                Vector2 gridPos;
                bool isInBorad = m_board.TouchBoard(pointerActionInfo, out mouseToCamera, out realCameraPosition, out gridX, out gridY, out gridPos);
                Debug.Log("FKPingTuBoard PressedEdite [" + gridX + "," + gridY + "]......");
                if (isInBorad) {
                    bool isShowBorad = (EditItem.Editinstance().PrefabeId == 114) ? false : true;
                    // On an occupied cell the existing piece changes state to PrefabeId; both cell
                    // sprites end up active in this branch, because 114 switches them back on
                    // right after hiding them.
                    if (m_gridInnerInfo[gridX][gridY] != null) {
                        m_lineSpritesRow[gridX][gridY].SetActive(isShowBorad);
                        m_lineSpritesCol[gridX][gridY].SetActive(isShowBorad);
                        m_gridInnerInfo[gridX][gridY].ChangeState(EditItem.Editinstance().PrefabeId);
                        //删除面板粒子
                        if (EditItem.Editinstance().PrefabeId == 114) {
                            m_lineSpritesRow[gridX][gridY].SetActive(true);
                            m_lineSpritesCol[gridX][gridY].SetActive(true);
                        }
                    } else {
                        // On an empty cell a new piece is created at the snapped cell position;
                        // with PrefabeId 114 its cell sprites stay hidden.
                        m_lineSpritesRow[gridX][gridY].SetActive(isShowBorad);
                        m_lineSpritesCol[gridX][gridY].SetActive(isShowBorad);
                        CreateTarget(gridPos, EditItem.Editinstance().PrefabeId);
                        Debug.Log("FKPingTuBoard::pingtu_boardTouc edit... EEE grid[" + gridX + "," + gridY + "] setModel:" + EditItem.Editinstance().PrefabeId);
                    }
                }
            }
        }
        /// <summary>
        /// 生成FKPingTu对象（编辑模式）
        /// </summary>
        /// <param name="gridPos">格子的位置</param>
        public void CreateTarget(Vector3 gridPos, int editModel) {
            // Does nothing when Awake loaded no prefab or m_gameGrids is unset. The piece goes
            // under m_gameGrids so ConnectAllChildFkPintTuToMe and ClearGrids find it, and it is
            // registered under editModel in the group map.
            if (m_prefabFKPingTu != null && m_gameGrids) {
                GameObject target = Instantiate(m_prefabFKPingTu);
                target.transform.SetParent(m_gameGrids.transform, false);
                Vector3 newPosition = target.transform.localPosition;
                newPosition.x = gridPos.x;
                newPosition.y = gridPos.y;
                // Depth -1 places the piece in front of the back sprites at depth 0.
                newPosition.z = -1;
                target.transform.localPosition = newPosition;
                FKPingTu pingtu = target.GetComponent<FKPingTu>();
                pingtu.ChangeState(editModel);
                DoConnectGridToBoard(target.transform, editModel);

                // The start position is recorded after connecting; the hint marker and the answer
                // marker each get their own hidden copy of the hint prefab under their own root,
                // where ClearGrids can remove them.
                pingtu.m_orignPosition = target.transform.localPosition;
                GameObject hint = Instantiate(m_prefabHint);
                hint.transform.SetParent(m_gameHints.transform, false);
                pingtu.m_hintObject = hint;
                hint.SetActive(false);
                GameObject hintAnswer = Instantiate(m_prefabHint);
                hintAnswer.transform.SetParent(m_gameAnswers.transform, false);
                pingtu.m_answerObject = hintAnswer;
                hintAnswer.SetActive(false);
            }
        }

        /// <summary>
        /// 实际是动画的执行步骤（解决蹭过去情况）
        /// </summary>
        /// <param name="action">1:初始化</param>
        private void CheckGrid(int action, Vector2 point, bool showHint = true) {
            // Action 1 appends a copy of the n start positions, giving the 2n layout that actions
            // 2 and 3 and Released index with i + n.
            if (action == 1) {
                int initCount = 0;
                initCount = m_pipeMoveGridPath.Count;
                for (int i = 0; i < initCount; i++) {
                    m_pipeMoveGridPath.Add(m_pipeMoveGridPath[i]);
                }
            } else  if (action == 2) {
                // Action 2 snaps each piece's candidate position, start plus pointer offset, to a
                // cell. If any candidate is off the board or on a cell held by another group,
                // isChange becomes false and the snapped half is left as it was, so the group
                // keeps its last valid placement.
                List<Vector2> lineIndex = new List<Vector2>();
                bool isChange = true;
                for (int i = 0; i < m_gridVector.Count; i++) {
                    Vector3 newBoardPos = Vector3.zero;
                    newBoardPos.x = -m_board.m_gridSize.x * m_board.m_gridCnt.x * 0.5f;
                    newBoardPos.y = -m_board.m_gridSize.y * m_board.m_gridCnt.y * 0.5f;
                    int tempX = 0;
                    int tempY = 0;
                    Vector2 gridPos;
                    Vector3 pointer;
                    pointer.x = m_pipeMoveGridPath[i].x + (point.x - m_touchPointBegin.x);
                    pointer.y = m_pipeMoveGridPath[i].y + (point.y - m_touchPointBegin.y);
                    pointer.z = -1.0f;
                    m_board.CheckPointToBoard(pointer, out newBoardPos, out gridPos);
                    tempX = (int)gridPos.x;
                    tempY = (int)gridPos.y;

                    //inner logic
                    if (tempX >= 0 && tempX < m_board.m_gridCnt.x && tempY >= 0 && tempY < m_board.m_gridCnt.y) {
                        if (m_gridInnerInfo[tempX][tempY] != null &&
                            m_gridInnerInfo[tempX][tempY].GetComponent<FKPingTu>().editerModel != m_gridVector[i].GetComponent<FKPingTu>().editerModel) {
                            isChange = false;
                            break;
                        } else {        //add because it is recalculation....
                            lineIndex.Add(newBoardPos);
                        }
                    } else {
                        isChange = false;
                    }
                }
                //inner logic
                if (isChange) {
                    for (int i = 0; i < m_gridVector.Count; i++) {
                        // When isChange is true, lineIndex has one entry per piece, so
                        // lineIndex[i] lines up with m_gridVector[i]; the bound check covers a
                        // path list that CheckGrid(1) has not doubled.
                        if (i + m_gridVector.Count < m_pipeMoveGridPath.Count) {
                            m_pipeMoveGridPath[i + m_gridVector.Count] = lineIndex[i];
                            if (showHint) {
                                m_gridVector[i].ShowPingtu(1, lineIndex[i]);      //视觉跟随(不显示才显示)
                            }
                        }
                    }
                }
            } else if (action == 3) {
                // Action 3 sets both the start entry and the snapped entry of each piece to its
                // current position.
                for (int i = 0; i < m_gridVector.Count; i++) {
                    if (i + m_gridVector.Count < m_pipeMoveGridPath.Count) {
                        m_pipeMoveGridPath[i] = m_gridVector[i].transform.localPosition;
                        m_pipeMoveGridPath[i + m_gridVector.Count] = m_gridVector[i].transform.localPosition;
                        if (showHint) {
                            m_gridVector[i].ShowPingtu(1, m_gridVector[i].transform.localPosition);       //视觉跟随(不显示才显示)
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 提示方案
        /// </summary>
        public void HintAnswer() {
            // Charges through DataManager.doHint and refreshes the coin display only when no hint
            // is running, so the chained steps started from Released cost nothing more.
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer) {
                return;     //动画播放间隙
            }
            if (!m_isOnHint) {
                DataManager.GetInstance().doHint();
                EventCenter.Broadcast((int)EventDefine.EventRefreshCoin);
            }
            m_isOnHint = true;
            Vector3 newBoardPos = Vector3.zero;
            // Moves m_pathIndex forward to the first digit at or after it that has answer cells;
            // if none has any, m_pathIndex stays where it was.
            for (int i = m_pathIndex; i < m_gridHeader.Count; i++) {
                if (m_gridHeader[i] > 0) {
                    m_pathIndex = i;
                    break;
                }
            }
            newBoardPos.x = -m_board.m_gridSize.x * m_board.m_gridCnt.x * 0.5f;
            newBoardPos.y = -m_board.m_gridSize.y * m_board.m_gridCnt.y * 0.5f;
            // Clears every earlier mark so that only the current step's cells carry tag 1.
            for (int i = 0; i < m_lineSpritesRow.Count; i++) {
                for (int j = 0; j < m_lineSpritesRow[i].Count; j++) {
                    m_lineSpritesRow[i][j].GetComponent<ObjectTag>().objectTag = 0;
                }
            }
            m_tmpStep = 0;
            int tempX = 0;
            int tempY = 0;
            List<FKPingTu> fkPtVectors;
            // For the group with edit model m_pathIndex + 100, each piece shows its answer
            // position and marks the cell under it; m_tmpStep counts the marked cells that fall
            // inside the board.
            if (m_gridInnerMap.TryGetValue(m_pathIndex + 100, out fkPtVectors)) {
                for (int i = 0; i < fkPtVectors.Count; i++) {
                    fkPtVectors[i].ShowPingtu(3, fkPtVectors[i].m_answerPos);
                    Vector2 answerGrid;
                    Vector3 answerBoardPos;
                    m_board.CheckPointToBoard(fkPtVectors[i].m_answerPos, out answerBoardPos, out answerGrid);
                    tempX = (int)answerGrid.x;
                    tempY = (int)answerGrid.y;
                    if (tempX >= 0 && tempX < m_board.m_gridCnt.x && tempY >= 0 && tempY < m_board.m_gridCnt.y) {
                        m_lineSpritesRow[tempX][tempY].GetComponent<ObjectTag>().objectTag = 1;
                        m_tmpStep++;
                    }  
                }
            }
        }
        #region Map config data
        /// <summary>
        /// Writes one character per cell in the same [i][j] order LoadMap reads: '0' for an empty
        /// cell or edit model 114, else editerModel - 100, so model 103 writes '3'. LoadMap reads
        /// one digit per cell, so a layout reloads as saved only while that difference stays 0 to
        /// 9.
        /// </summary>
        public void GetMapInfo(out string mapInfo) {
            string tmpStr = "";
            for (int i = 0; i < m_gridInnerInfo.Count; i++) {
                for (int j = 0; j < m_gridInnerInfo[i].Count; j++) {
                    if (m_gridInnerInfo[i][j] == null) {
                        tmpStr += "0";
                    } else {
                        if (m_gridInnerInfo[i][j].editerModel != 114) {
                            tmpStr += (m_gridInnerInfo[i][j].editerModel - 100).ToString();
                        } else {
                            tmpStr += "0";
                        }
                    }
                }
            }
            mapInfo = tmpStr;
        }

        /// <summary>
        /// Removes the current pieces and creates one piece per non-zero digit, with edit model 100
        /// + digit. Digits come from attributes c0, c1 and onward, read until one is missing, and
        /// all their characters form one flat sequence of cells.
        /// </summary>
        public void LoadMap(XmlElement mapInfo) {
            ClearGrids();
            XmlAttribute attr_line_position = mapInfo.GetAttributeNode("c" + "0");
            int k = 0;
            int index = 0;
            while (attr_line_position != null) {
                string dataTmp = attr_line_position.InnerText;
                Vector3 newBoardPos = Vector3.zero;
                for (int i = 0; i < dataTmp.Length; i++) {
                    // int.Parse throws on any character that is not a digit.
                    int dataParse = int.Parse(string.Format("{0}", dataTmp[i]));
                    // The flat index splits into row and column by m_gridCnt.y: with 5 cells per
                    // row, index 7 becomes row 1, column 2.
                    int tempRow = (i + index) / (int)m_board.m_gridCnt.y;
                    int tempCol = (i + index) % (int)m_board.m_gridCnt.y;
                    m_board.GridIndexToBoardPosition(tempRow, tempCol, out newBoardPos);
                    if (dataParse > 0) {
                        Debug.Log("XXXXXXXXXX......index[" + tempRow + "," + tempCol + "] tag:" + dataParse);
                        CreateTarget(newBoardPos, 100 + dataParse);
                    }
                }
                k++;
                // index carries on across attributes, so c1 continues where c0 ended.
                index += dataTmp.Length;
                attr_line_position = mapInfo.GetAttributeNode("c" + k);
                // Returns right after c5 has been read, so at most six attributes are used.
                if (k > 5) return;
            }
        }

        /// <summary>
        /// Reads the answer in the same c0..c5 digit format as LoadMap. Each digit d above 0 marks
        /// a target cell: it shows both cell sprites, stores d in the front tag, counts the cell in
        /// m_gridHeader[d] and, if the cell is empty now, in m_leftLength, and gives the cell's
        /// position to one piece of group 100 + d.
        /// </summary>
        public void LoadAnswer(XmlElement mapInfo) {
            m_leftLength = 0;
            m_rightLength = 0;
            if (m_gridHeader == null) {
                m_gridHeader = new List<int>();     //0 and add 11:1, 2。。。10
            }

            // Appends eleven counters so digits 1 to 10 can be counted; index 0 is never
            // incremented because digit 0 is skipped.
            for (int i = 0; i < 11; i++) {
                m_gridHeader.Add(0);
            }

            XmlAttribute attr_line_position = mapInfo.GetAttributeNode("c" + "0");
            int k = 0;
            int index = 0;
            while (attr_line_position != null) {
                string dataTmp = attr_line_position.InnerText;
                for (int i = 0; i < dataTmp.Length; i++) {
                    int dataParse = int.Parse(string.Format("{0}", dataTmp[i]));
                    Vector3 newBoardPos = Vector3.zero;
                    int tempRow = (i + index) / (int)m_board.m_gridCnt.y;
                    int tempCol = (i + index) % (int)m_board.m_gridCnt.y;
                    m_board.GridIndexToBoardPosition(tempRow, tempCol, out newBoardPos);
                    Debug.Log("XXXXXXXXXX......index[" + tempRow + "," + tempCol + "]");
                    if (dataParse > 0 && dataParse < m_gridHeader.Count) {
                        m_gridHeader[dataParse]++;
                        // Target cells already occupied when the answer loads are not added to
                        // m_leftLength.
                        if(m_gridInnerInfo[tempRow][tempCol]==null)
                            m_leftLength++;
                    }
                    // Cells with digit 0 have both sprites hidden.
                    bool isShowBorad = (dataParse > 0) ? true : false;
                    m_lineSpritesRow[tempRow][tempCol].SetActive(isShowBorad);
                    m_lineSpritesCol[tempRow][tempCol].SetActive(isShowBorad);
                    m_lineSpritesCol[tempRow][tempCol].GetComponent<ObjectTag>().objectTag = dataParse;          //红色二！！！

                    List<FKPingTu> fkPtVectors;
                    if (m_gridInnerMap.TryGetValue(100 + dataParse, out fkPtVectors)) {
                        for (int v = 0; v < fkPtVectors.Count; v++) {
                            // An answer x below -99 marks a piece with no answer cell assigned
                            // yet; the break gives each cell to only one piece, so a group's
                            // pieces take its cells in scan order.
                            if (fkPtVectors[v].m_answerPos.x < -99.0f) {
                                fkPtVectors[v].m_answerPos = newBoardPos;
                                break;      //闭区
                            }
                        }
                    }
                }
                k++;
                index += dataTmp.Length;
                attr_line_position = mapInfo.GetAttributeNode("c" + k);
                if (k > 5) return;
            }
        }

        /// <summary>
        /// Destroys every hint marker, answer marker and piece. Unity destroys objects at the end
        /// of the frame, so iterating by childCount still reaches every child.
        /// </summary>
        public void ClearGrids() {
            if (m_gameHints) {
                for (int i = 0; i < m_gameHints.transform.childCount; i++) {
                    Destroy(m_gameHints.transform.GetChild(i).gameObject);
                }
            }
            if (m_gameAnswers) {
                for (int i = 0; i < m_gameAnswers.transform.childCount; i++) {
                    Destroy(m_gameAnswers.transform.GetChild(i).gameObject);
                }
            }
            if (m_gameGrids) {
                for (int i = 0; i < m_gameGrids.transform.childCount; i++) {
                    Destroy(m_gameGrids.transform.GetChild(i).gameObject);
                }
            }
        }
        #endregion

    }
}
