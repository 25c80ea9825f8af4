/*
 * Runs a grid puzzle in which the player presses a dot (a DotHeader) and drags straight runs from
 * cell to cell to draw a line towards the dot with the same m_lineState, cutting lines that are
 * pressed or crossed. InputController events enter through Pressed, Dragged and Released. The last
 * two share ActionDragAndReleased, which calls BoardConnectLine to extend a line and BoardCutLine
 * to shorten it. Both end in BoardLineVisible, which shows or hides the sprite between two cells
 * and rewrites the link digits each cell keeps in m_gridStateInfo. On release, one of two board
 * checks may report a win to MapBoard. Awake sizes the grids from Board, the line sprites must
 * exist before ResetMe runs, and input is acted on only while MapBoard is in eTranWaiteAnswer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using Game.Base;
using Game.Proj.Manager;



namespace Game.Proj.Game
{
    /// <summary>
    /// Board supplies the grid count, cell size, scale and cell positions used throughout; the
    /// attribute keeps one on the same object, so the GetComponent in Awake finds it.
    /// </summary>
    [RequireComponent(typeof(Board))]
    public class DotLineBoard : MonoBehaviour
    {
        /// <summary>
        /// Chooses the win check: BoardDotLine uses DotLineDots_checkBoardState, any other value
        /// uses Ext_checkBoardState.
        /// </summary>
        public BoardType10210 m_boardType10210 = BoardType10210.BoardDotLine;//游戏类型


        /// <summary>
        /// Each instance must carry a SpriteRenderer and an ObjectTag, because BoardLineVisibleAll
        /// and BoardLineVisible recolour the sprite and write the owning line's state into the tag.
        /// </summary>
        public GameObject m_linePrefabe;
        /// <summary>
        /// Optional: with none set, BoardTouchCreate makes no marker and every m_touchSprite step
        /// is skipped; when set, the prefab needs a SpriteRenderer.
        /// </summary>
        public GameObject m_touchPrefabe;
        /// <summary>
        /// BoardGridCreate makes one instance per cell; like the line prefab it needs a
        /// SpriteRenderer and an ObjectTag.
        /// </summary>
        public GameObject m_gridPrefabe;
        /// <summary>
        /// Required by BoardBackCreate, which throws when it is null.
        /// </summary>
        public GameObject m_backPrefabe;//背景区域
        public Vector3 m_lineScale;//线的缩放

        /// <summary>
        /// When every dot is joined but some cell is still empty, this is stopped and its clip
        /// named hint is played again.
        /// </summary>
        public Animation m_divZeroAniamtion;//答案不对动画



        /// <summary>
        /// Taken from the same GameObject in Awake; every size, count and cell position used here
        /// comes from it.
        /// </summary>
        protected Board m_board;//继承Board对象

        /// <summary>
        /// Translucent marker that follows the finger; shown while a line is being drawn and hidden
        /// on every release.
        /// </summary>
        protected GameObject m_touchSprite;//触摸位置

        /// <summary>
        /// Indexed [x][y], one entry per cell: the DotHeader placed there, or null for an empty
        /// cell. Only children that Board.ConnectGridToBoard accepts get an entry.
        /// </summary>
        protected List<List<DotHeader>> m_gridInnerInfo = null;//当前格子内存实例的数据


        /// <summary>
        /// Indexed [x][y] for x from 0 to gridCnt.x-2: the sprite joining cell (x,y) to cell
        /// (x+1,y).
        /// </summary>
        protected List<List<GameObject>> m_lineSpritesRow = null;//水平线管理
        /// <summary>
        /// Indexed [y][x], the reverse order of the row list: the sprite joining cell (x,y) to cell
        /// (x,y+1), for y up to gridCnt.y-2.
        /// </summary>
        protected List<List<GameObject>> m_lineSpritesCol = null;//垂直线管理

        /// <summary>
        /// Fifteen slots indexed by m_lineState, each holding the first dot registered for that
        /// state, so HeaderInner can pair dots. It is created once, and ResetMe does not empty it.
        /// </summary>
        protected List<DotHeader> m_gridVector = null;//15个起始箭头
        /// <summary>
        /// Per-cell line state, indexed [x][y], read digit by digit. Units: 0 empty, 1 a line
        /// passes, 2 a dot holding a line end or being pressed. Tens gives the side the line came
        /// in from and hundreds the side it leaves by, in one code: 1 for y-1, 2 for x-1, 3 for
        /// y+1, 4 for x+1. A run up from dot (0,0) to (0,1), then right to (1,1), leaves 302, 411
        /// and 21.
        /// </summary>
        protected List<List<int>> m_gridStateInfo = null;//格子状态信息

        /// <summary>
        /// Background sprites from BoardBackCreate, one per cell in creation order.
        /// </summary>
        protected List<GameObject> m_backGrids = null;//背景图片格子

        /// <summary>
        /// Indexed [x][y], one highlight sprite per cell; BoardLineVisible shows or colours them
        /// only on BoardNumLines boards.
        /// </summary>
        protected List<List<GameObject>> m_gridSpritesSelect = null;//格子选中特效管理

        /// <summary>
        /// Set by DotLineDots_checkBoardState when every dot is joined but an empty cell remains;
        /// ResetMe clears it.
        /// </summary>
        protected bool m_hintNotFill = false;//显示有空格子没填满
        /// <summary>
        /// Set by either board check on a win; ResetMe clears it.
        /// </summary>
        protected bool m_findAnswer = false;//检测通过

        /// <summary>
        /// Set when a run reaches the partner dot. On release it triggers a board check and is
        /// cleared.
        /// </summary>
        protected bool m_needCheckPath = false;//检测是否胜利

        /// <summary>
        /// True from a press inside the grid until any release; a drag while it is false draws
        /// nothing.
        /// </summary>
        protected bool m_isTouch = false;//是否屏幕接触


        /// <summary>
        /// The dot whose line is being drawn or cut. It supplies the colour, the ObjectTag value
        /// and the length count, and is null while the finger has not reached a usable dot or line.
        /// </summary>
        protected DotHeader m_touchTmpHeader;//临时起点
        /// <summary>
        /// Cell from which the next straight run starts; it follows each cell a run reaches. Its
        /// components hold whole numbers and are cast back to int.
        /// </summary>
        protected Vector2 m_touchGridBegin;//临时起点格子

        /// <summary>
        /// 1 once a run has moved along x, 2 along y, 0 before any run or after the line came back
        /// to its own dot.
        /// </summary>
        protected int m_searchAxis = 0;//检测方向

        /// <summary>
        /// The pressed dot packed as x*10+y, like m_innerHeader; release clears the dot's temporary
        /// state 2 through it. The packing decodes correctly only while y stays below 10.
        /// </summary>
        protected int m_tmpCurCheckHeader = 0;//当前开始检测的点
        /// <summary>
        /// Position along the line of the cell the run is at, with the dot counted as 1; it is
        /// handed to DotHeader.CanMove before each new cell.
        /// </summary>
        protected int m_tmpStep = 0;//步骤控制

        /// <summary>
        /// Set once a run reaches the partner dot. While it is set, the next BoardConnectLine
        /// checks the direction out of that dot before drawing, and ActionDragAndReleased tries a
        /// run whatever the finger's row or column.
        /// </summary>
        protected bool m_firstAddStep = false;//开始触摸后是否一次

        /// <summary>
        /// Direction code from 1 to 4 written by BoardConnectLine when a run cuts a line; in the
        /// case of meeting its own dot, 1 means up, 2 right, 3 down, 4 left.
        /// </summary>
        protected int m_headerIndexId = 0;//位置方向

        protected bool m_isOnHint = false;
        /// <summary>
        /// Set after Start has subscribed, so OnEnable subscribes only on later enables.
        /// </summary>
        private bool m_isStarted = false;


        protected void OnDisable()
        {
            // Handlers are removed on every disable; RemoveTouch also switches the shared
            // InputController off.
            RemoveTouch();
        }

        // Only a board enabled again after Start takes its input back here: a new board's first
        // AddTouch waits for Start, after the board it replaces has switched input off.
        protected void OnEnable()
        {
            if (m_isStarted)
            {
                AddTouch();
            }
        }

        /// <summary>
        /// Runs before Start. ClearGridConnectInfo sizes m_gridInnerInfo from Board.m_gridCnt here,
        /// so the Board's grid count must already be set.
        /// </summary>
        protected virtual void Awake()
        {
            Debug.Log("PipeBoard Awake()......");
            if (m_board == null)
            {
                m_board = this.GetComponent<Board>();
            }
            ClearGridConnectInfo();

        }



        /// <summary>
        /// Called from Start and from later OnEnable calls only, so each handler is added once per
        /// enable. It turns back on the shared InputController that RemoveTouch switched off.
        /// </summary>
        protected virtual void AddTouch()
        {
            if (!Singleton<InputController>.instance.isActiveAndEnabled)
            {
                Singleton<InputController>.instance.enabled = true;
            }
            Singleton<InputController>.instance.pressed += Pressed;
            Singleton<InputController>.instance.dragged += Dragged;
            Singleton<InputController>.instance.released += Released;
        }

        protected virtual void RemoveTouch()
        {

            Singleton<InputController>.instance.pressed -= Pressed;
            Singleton<InputController>.instance.dragged -= Dragged;
            Singleton<InputController>.instance.released -= Released;
            // Input stops for every listener of the singleton, not just this board, until some
            // AddTouch turns it back on.
            Singleton<InputController>.instance.enabled = false;
        }

        /// <summary>
        /// Subscribes before ResetMe runs, but the handlers ignore input until ResetMe puts
        /// MapBoard into eTranWaiteAnswer.
        /// </summary>
        protected virtual void Start()
        {
            this.AddTouch();
            m_isStarted = true;
            this.ResetMe();

        }


        /// <summary>
        /// Returns the board to its start: no lines, cleared flags, every cell state 0, dots read
        /// again from the children. BoardLineVisibleAll indexes m_lineSpritesRow and
        /// m_lineSpritesCol at every boundary, so BoardLineCreate must have built them first, or a
        /// NullReferenceException follows.
        /// </summary>
        public void ResetMe()
        {


            // While MapBoard is in eTranEnter, Pressed, Dragged and Released return at once, so no
            // touch acts on a half-reset board.
            MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranEnter;



            m_isOnHint = false;
            m_hintNotFill = false;
            m_findAnswer = false;
            m_needCheckPath = false;
            m_isTouch = false;

            if (m_touchSprite)
            {
                m_touchSprite.SetActive(false);
            }

            // Hides every line and highlight and resets their colour and tag before the state grid
            // is zeroed.
            BoardLineVisibleAll(false);
            this.InitGridStateInfo();
            // Dots are read last, after the state grid is zero, so no dot starts with a line.
            this.ConnectAllChildDotHeaderToMe();

            MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranWaiteAnswer;

        }





        /// <summary>
        /// Allocates gridCnt.x by gridCnt.y null entries on the first call; later calls only null
        /// the existing entries, so the grid size is fixed from the first call onwards.
        /// </summary>
        private void ClearGridConnectInfo()
        {
            if (m_gridInnerInfo == null)
            {
                m_gridInnerInfo = new List<List<DotHeader>>();
                for (int i = 0; i < m_board.m_gridCnt.x; ++i)
                {
                    List<DotHeader> heights = new List<DotHeader>();
                    m_gridInnerInfo.Add(heights);
                    for (int j = 0; j < m_board.m_gridCnt.y; ++j)
                    {
                        heights.Add(null);
                    }
                }
            }

            else
            {
                for (int i = 0; i < m_gridInnerInfo.Count; ++i)
                {
                    for (int j = 0; j < m_gridInnerInfo[i].Count; ++j)
                    {
                        m_gridInnerInfo[i][j] = null;
                    }
                }
            }
        }

        /*
        * 把已有的箭头放到内存中
        */
        protected void ConnectAllChildDotHeaderToMe()
        {
            // Emptied first so that a child removed since the last pass leaves no entry behind.
            ClearGridConnectInfo();
            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform tran = transform.GetChild(i);
                DoConnectGridToBoard(tran);
            }
        }

        /// <summary>
        /// Only children with a GridInfo count. The dot is reset before Board.ConnectGridToBoard
        /// decides whether the cell is placed. On success the header is stored at the GridInfo's
        /// gridIndex and paired by HeaderInner, while a GridInfo without a DotHeader leaves its
        /// cell null.
        /// </summary>
        protected virtual void DoConnectGridToBoard(Transform tran)
        {
            if (tran && tran.GetComponent(typeof(GridInfo)))
            {
                var header = tran.GetComponent<DotHeader>();
                if (header)
                {
                    header.ResetMe();
                }
                var grid = tran.GetComponent(typeof(GridInfo)) as GridInfo;
                if (m_board.ConnectGridToBoard(grid, false) && header)
                {
                    m_gridInnerInfo[(int)grid.gridIndex.x][(int)grid.gridIndex.y] = header;
                    HeaderInner((int)grid.gridIndex.x, (int)grid.gridIndex.y, header);
                }
            }
        }

        /*
        * 创建整体背景图片
        */
        protected void BoardBackCreate()
        {
            if (m_backPrefabe == null)
            {
                throw new Exception("m_backPrefabe == null");
            }
            if (m_backGrids == null)
            {
                m_backGrids = new List<GameObject>();
            }
            // One background per cell, placed at the cell's position from
            // Board.GridIndexToBoardPosition; each call appends to m_backGrids.
            for (int i = 0; i < m_board.m_gridCnt.x; ++i)
            {
                for (int j = 0; j < m_board.m_gridCnt.y; ++j)
                {
                    Vector3 cellPos;
                    m_board.GridIndexToBoardPosition(i, j, out cellPos);
                    GameObject back = GameObject.Instantiate(m_backPrefabe);
                    back.transform.SetParent(this.transform, false);
                    m_backGrids.Add(back);
                    // Keeps the prefab's own z so its draw depth survives.
                    cellPos.z = back.transform.localPosition.z;
                    back.transform.localPosition = cellPos;
                }
            }
        }


        /*
		 * 创建所有的线段 
		 */
        protected void BoardLineCreate()
        {
            if (m_linePrefabe == null)
            {
                throw new Exception("m_linePrefabe == null");
            }
            if (m_lineSpritesRow == null)
            {
                m_lineSpritesRow = new List<List<GameObject>>();
            }

            float gridScale = this.GetComponent<Board>().m_gridScale;
            Vector2 LDPostion;
            m_board.GetLDPosition(out LDPostion);

            // Lines are placed from the grid's lower-left corner. Row line [i][j] sits on the
            // boundary between columns i and i+1, centred on row j. With cells of 1 and the corner
            // at -2.5, row line [0][0] sits at x -1.5, y -2.
            for (int i = 0; i < m_board.m_gridCnt.x - 1; ++i)
            {
                List<GameObject> lineRows = new List<GameObject>();
                for (int j = 0; j < m_board.m_gridCnt.y; ++j)
                {
                    GameObject line = GameObject.Instantiate(this.m_linePrefabe);
                    line.transform.SetParent(this.transform, false);
                    line.transform.localScale = this.m_lineScale;
                    Vector3 tmpLocalPosition = line.transform.localPosition;
                    tmpLocalPosition.x = LDPostion.x + m_board.m_gridSize.x * (i + 1);
                    tmpLocalPosition.y = LDPostion.y + m_board.m_gridSize.y * 0.5f + m_board.m_gridSize.y * j;
                    line.transform.localPosition = tmpLocalPosition;
                    lineRows.Add(line);

                    line.transform.localScale = new Vector3(gridScale, gridScale, 1);
                }
                m_lineSpritesRow.Add(lineRows);
            }
            if (m_lineSpritesCol == null)
            {
                m_lineSpritesCol = new List<List<GameObject>>();
            }
            // Column lines are turned 90 degrees and sit on the boundary between rows i and i+1,
            // centred on column j, which is why this list is indexed [y][x].
            for (int i = 0; i < m_board.m_gridCnt.y - 1; ++i)
            {
                List<GameObject> lineCols = new List<GameObject>();
                for (int j = 0; j < m_board.m_gridCnt.x; ++j)
                {
                    GameObject line = GameObject.Instantiate(this.m_linePrefabe);
                    line.transform.SetParent(this.transform, false);

                    line.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);

                    line.transform.localScale = this.m_lineScale;
                    Vector3 tmpLocalPosition = line.transform.localPosition;
                    tmpLocalPosition.x = LDPostion.x + m_board.m_gridSize.x * 0.5f + m_board.m_gridSize.x * j;
                    tmpLocalPosition.y = LDPostion.y + m_board.m_gridSize.y * (i + 1);
                    line.transform.localPosition = tmpLocalPosition;
                    lineCols.Add(line);

                    line.transform.localScale = new Vector3(gridScale, gridScale, 1);
                }
                m_lineSpritesCol.Add(lineCols);
            }
        }

        /*
		 * 创建启动的时候起始位置的显示 @see Pressed
		 */
        protected void BoardTouchCreate()
        {
            // No marker is made without a prefab, and all later uses test m_touchSprite first.
            if (m_touchPrefabe)
            {
                m_touchSprite = GameObject.Instantiate(m_touchPrefabe);
                m_touchSprite.transform.SetParent(this.transform, false);
                Color col = m_touchSprite.GetComponent<SpriteRenderer>().color;
                // Alpha 0.4 makes the marker translucent over the board.
                col.a = 0.4f;
                m_touchSprite.GetComponent<SpriteRenderer>().color = col;
            }
        }

        /// <summary>
        /// One highlight per cell at the cell's position, scaled by Board.m_gridScale and keeping
        /// the prefab's z. The list is appended to, not cleared.
        /// </summary>
        protected void BoardGridCreate()
        {
            if (m_gridSpritesSelect == null)
            {
                m_gridSpritesSelect = new List<List<GameObject>>();
            }

            float gridScale = this.GetComponent<Board>().m_gridScale;
            for (int i = 0; i < m_board.m_gridCnt.x; ++i)
            {
                List<GameObject> sp = new List<GameObject>();
                for (int j = 0; j < m_board.m_gridCnt.y; ++j)
                {
                    GameObject gridObj = GameObject.Instantiate(this.m_gridPrefabe);
                    gridObj.transform.SetParent(this.transform, false);
                    sp.Add(gridObj);
                    gridObj.transform.localScale = new Vector3(gridScale, gridScale, 1);
                    float z = gridObj.transform.localPosition.z;

                    Vector3 cellPos;
                    m_board.GridIndexToBoardPosition(i, j, out cellPos);
                    cellPos.z = z;
                    gridObj.transform.localPosition = cellPos;
                }
                m_gridSpritesSelect.Add(sp);
            }
        }


        /*
		 * 隐藏所有线段
		 */
        protected void BoardLineVisibleAll(bool visible)
        {
            // Covers the gridCnt.x-1 by gridCnt.y row lines and the gridCnt.y-1 by gridCnt.x
            // column lines. White and tag 0 mean that no line owns the sprite.
            for (int i = 0; i < m_board.m_gridCnt.x - 1; ++i)
            {
                for (int j = 0; j < m_board.m_gridCnt.y; ++j)
                {
                    m_lineSpritesRow[i][j].SetActive(visible);
                    m_lineSpritesRow[i][j].GetComponent<SpriteRenderer>().color = Color.white;
                    m_lineSpritesRow[i][j].GetComponent<ObjectTag>().objectTag = 0;
                }
            }
            for (int i = 0; i < m_board.m_gridCnt.y - 1; ++i)
            {
                for (int j = 0; j < m_board.m_gridCnt.x; ++j)
                {
                    m_lineSpritesCol[i][j].SetActive(visible);
                    m_lineSpritesCol[i][j].GetComponent<SpriteRenderer>().color = Color.white;
                    m_lineSpritesCol[i][j].GetComponent<ObjectTag>().objectTag = 0;
                }
            }

            // Highlights are optional and are skipped when BoardGridCreate has not run.
            if (m_gridSpritesSelect != null && m_gridSpritesSelect.Count > 0)
            {
                for (int i = 0; i < m_gridSpritesSelect.Count; ++i)
                {
                    for (int j = 0; j < m_gridSpritesSelect[i].Count; ++j)
                    {
                        m_gridSpritesSelect[i][j].SetActive(visible);
                        m_gridSpritesSelect[i][j].GetComponent<SpriteRenderer>().color = Color.white;
                        m_gridSpritesSelect[i][j].GetComponent<ObjectTag>().objectTag = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Same sizing rule as ClearGridConnectInfo: the first call allocates gridCnt.x by
        /// gridCnt.y zeros, and later calls zero the cells in place.
        /// </summary>
        protected void InitGridStateInfo()
        {
            if (m_gridStateInfo == null)
            {
                m_gridStateInfo = new List<List<int>>();
                for (int i = 0; i < m_board.m_gridCnt.x; ++i)
                {
                    List<int> state = new List<int>();
                    for (int j = 0; j < m_board.m_gridCnt.y; ++j)
                    {
                        state.Add(0);
                    }
                    m_gridStateInfo.Add(state);
                }
            }

            else
            {
                for (int i = 0; i < m_board.m_gridCnt.x; ++i)
                {
                    for (int j = 0; j < m_board.m_gridCnt.y; ++j)
                    {
                        m_gridStateInfo[i][j] = 0;
                    }
                }
            }

        }


        /// <summary>
        /// Pairs dots by m_lineState through m_gridVector, so that each dot's m_innerHeader holds
        /// its partner's cell packed as x*10+y. With dot (1,2) then dot (4,0), both of state 3, the
        /// first gets 12, the second takes 12, and the first becomes 40. A third dot of state 3 at
        /// (0,5) would take 40, and the first would become 5.
        /// </summary>
        protected void HeaderInner(int width, int height, DotHeader targetGrid)
        {
            if (targetGrid != null)
            {
                if (m_gridVector == null)
                {
                    m_gridVector = new List<DotHeader>();
                    // With fifteen slots, m_lineState must stay below 15.
                    for (int i = 0; i < 15; ++i)
                    {
                        m_gridVector.Add(null);
                    }
                }

                // Dots with m_lineState 0 or less are not paired and keep whatever m_innerHeader
                // they have.
                if (targetGrid.m_lineState > 0)
                {
                    if (m_gridVector[targetGrid.m_lineState] == null)
                    {
                        targetGrid.m_innerHeader = width * 10 + height;
                        m_gridVector[targetGrid.m_lineState] = targetGrid;
                    }
                    else
                    {
                        targetGrid.m_innerHeader = m_gridVector[targetGrid.m_lineState].m_innerHeader;
                        m_gridVector[targetGrid.m_lineState].m_innerHeader = width * 10 + height;
                    }
                }
            }
        }


        #region Touch event dispatch

        /*
		 * 触摸按下的时候
		 */
        public void Pressed(PointerActionInfo pointerActionInfo)
        {
            // Input counts only in eTranWaiteAnswer, outside edit mode, and when the press did not
            // begin over UI; Dragged and Released apply the same three guards.
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }

            if (EditItem.Editinstance() != null && EditItem.Editinstance().IsEditeModel())
            {
                return;
            }


            if (pointerActionInfo.startedOverUI)
            {
                return;
            }

            Debug.Log("DotLineBoard Pressed currentPosition: " + pointerActionInfo.currentPosition);
            Vector2 worldPostion = default(Vector2);
            // The touch is moved into board space by subtracting the board's local position.
            World2DScaler.ScreenTouchToWorld2D(pointerActionInfo.currentPosition, out worldPostion);
            worldPostion.x -= this.transform.localPosition.x;
            worldPostion.y -= this.transform.localPosition.y;

            Vector3 LDPostion;
            // Lower-left corner of a grid centred on the board's origin. With cells of 1 and 5
            // columns the corner is at x -2.5, and a touch at x 0.3 falls in column floor(2.8) =
            // 2.
            LDPostion.x = -m_board.m_gridSize.x * (m_board.m_gridCnt.x) * 0.5f;
            LDPostion.y = -m_board.m_gridSize.y * (m_board.m_gridCnt.y) * 0.5f;
            int gridX = Mathf.FloorToInt((worldPostion.x - LDPostion.x) / m_board.m_gridSize.x);
            int gridY = Mathf.FloorToInt((worldPostion.y - LDPostion.y) / m_board.m_gridSize.y);

            Debug.Log("DotLineBoard Pressed [" + gridX + "," + gridY + "]...... m_isTouch:" + m_isTouch);
            // A press outside the grid changes nothing, not even m_isTouch.
            if (gridX >= 0 && gridX < m_board.m_gridCnt.x && gridY >= 0 && gridY < m_board.m_gridCnt.y)
            {
                if (m_touchSprite)
                {
                    m_touchSprite.transform.localPosition = new Vector3(worldPostion.x, worldPostion.y, -5);
                }
                // Every press inside the grid starts a new touch: no header yet, the run starts
                // from this cell, and no axis is set.
                m_touchTmpHeader = null;
                m_touchGridBegin.x = gridX;
                m_touchGridBegin.y = gridY;
                m_isTouch = true;
                m_searchAxis = 0;
                // Only dots that IsTouchHeader accepts start a line; pressing any other dot leaves
                // the touch without a header.
                if (m_gridInnerInfo[gridX][gridY] != null)
                {
                    if (m_gridInnerInfo[gridX][gridY].IsTouchHeader())
                    {
                        Singleton<SoundManager>.instance.PlaySound("Grid");

                        bool canTouch = true;


                        Debug.Log("Cut Begin m_innerHeader:" + m_gridInnerInfo[gridX][gridY].m_innerHeader);
                        // Pressing a dot first wipes the line of its partner, decoded from
                        // m_innerHeader (40 gives (4,0)), and then its own line, so a line is
                        // cleared whichever end it was drawn from. The partner is skipped when it
                        // is this same cell or a NumTenHeader.
                        if (m_gridInnerInfo[gridX][gridY].m_innerHeader >= 0)
                        {
                            int headerX = Mathf.FloorToInt(m_gridInnerInfo[gridX][gridY].m_innerHeader * 1.0f / 10);
                            int headerY = m_gridInnerInfo[gridX][gridY].m_innerHeader % 10;
                            if (headerX >= 0 && headerX < m_board.m_gridCnt.x && headerY >= 0 && headerY < m_board.m_gridCnt.y)
                            {
                                if (headerX != gridX || headerY != gridY)
                                {
                                    if (m_gridInnerInfo[headerX][headerY] != null)
                                    {
                                        // The partner becomes current before the cut, so that
                                        // BoardLineVisible turns the hidden sprites back to white.
                                        m_touchTmpHeader = m_gridInnerInfo[headerX][headerY];
                                        if (m_touchTmpHeader.m_gridType != GridType10210.NumTenHeader && canTouch)
                                        {
                                            BoardCutLine(headerX, headerY);
                                        }
                                    }
                                }
                            }
                        }


                        // Switches to the pressed dot, which owns the new line.
                        m_touchTmpHeader = m_gridInnerInfo[gridX][gridY];
                        if (canTouch)
                        {
                            this.BoardCutLine(gridX, gridY);
                        }
                        else
                        {
                            m_touchTmpHeader = null;
                            m_isTouch = false;
                            return;
                        }

                        // State 2 marks the dot as a line end before any segment exists, so the
                        // first segment adds its hundreds step to 2. If no line is drawn, release
                        // sets the dot back to 0.
                        m_gridStateInfo[gridX][gridY] = 2;
                        // Position 1 is the dot itself.
                        m_tmpCurCheckHeader = gridX * 10 + gridY;
                        m_tmpStep = 1;
                        if (m_touchSprite && m_touchTmpHeader)
                        {
                            m_touchSprite.SetActive(true);
                            m_touchTmpHeader.SetColor(m_touchSprite);
                            Vector3 lp = m_touchSprite.transform.localPosition;
                            // Snaps the marker to the centre of the pressed cell.
                            lp.x = LDPostion.x + m_board.m_gridSize.x * gridX + m_board.m_gridSize.x * 0.5f;
                            lp.y = LDPostion.y + m_board.m_gridSize.y * gridY + m_board.m_gridSize.y * 0.5f;
                            m_touchSprite.transform.localPosition = lp;
                        }
                    }
                }
                else if (m_gridStateInfo[gridX][gridY] % 10 == 1)//有线的情况
                {

                    Singleton<SoundManager>.instance.PlaySound("Grid");
                    // Pressing a plain line cell picks that line up. The owning dot is found by
                    // walking back, m_tmpStep becomes this cell's position, and everything after
                    // the cell is cut, so drawing goes on from here.
                    m_touchTmpHeader = BoardLineGetHeader(gridX, gridY, out m_tmpStep);
                    BoardCutLine(gridX, gridY);
                    // The tens digit says how the line entered: from below or above (1, 3) sets
                    // axis 2, from the left or right (2, 4) sets axis 1.
                    int curDirState1 = (m_gridStateInfo[gridX][gridY] % 100) / 10;//直线状态方向
                    if (curDirState1 == 1 || curDirState1 == 3)
                    {
                        m_searchAxis = 2;  //只检测Y轴
                    }
                    if (curDirState1 == 2 || curDirState1 == 4)
                    {
                        m_searchAxis = 1;  //只检测X轴
                    }
                    if (m_touchSprite && m_touchTmpHeader)
                    {
                        m_touchSprite.SetActive(true);
                        m_touchTmpHeader.SetColor(m_touchSprite);
                        Vector3 lp = m_touchSprite.transform.localPosition;
                        lp.x = LDPostion.x + m_board.m_gridSize.x * gridX + m_board.m_gridSize.x * 0.5f;
                        lp.y = LDPostion.y + m_board.m_gridSize.y * gridY + m_board.m_gridSize.y * 0.5f;
                        m_touchSprite.transform.localPosition = lp;
                    }
                }
            }
        }

        /*
		 * 触摸拖拽的时候
		 */
        public void Dragged(PointerActionInfo pointerActionInfo)
        {
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            if (EditItem.Editinstance() != null && EditItem.Editinstance().IsEditeModel())
            {
                return;
            }


            if (pointerActionInfo.startedOverUI)
            {
                return;
            }
            // Type 1 is a drag; Released passes 2.
            this.ActionDragAndReleased(pointerActionInfo, 1);
        }

        /*
		 * 触摸释放的时候
		 */
        public void Released(PointerActionInfo pointerActionInfo)
        {
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            if (EditItem.Editinstance() != null && EditItem.Editinstance().IsEditeModel())
            {
                return;
            }

            if (pointerActionInfo.startedOverUI)
            {
                return;
            }
            this.ActionDragAndReleased(pointerActionInfo, 2);
        }

        /*
		 * 触摸拖拽和释放的时候
		 */
        protected void ActionDragAndReleased(PointerActionInfo pointerActionInfo, int type)
        {
            // Finds the cell under the finger the same way Pressed does.
            Vector2 worldPostion = default(Vector2);
            World2DScaler.ScreenTouchToWorld2D(pointerActionInfo.currentPosition, out worldPostion);
            worldPostion.x -= this.transform.localPosition.x;
            worldPostion.y -= this.transform.localPosition.y;
            Vector3 LDPostion;

            LDPostion.x = -m_board.m_gridSize.x * (m_board.m_gridCnt.x) * 0.5f;
            LDPostion.y = -m_board.m_gridSize.y * (m_board.m_gridCnt.y) * 0.5f;
            int gridX = Mathf.FloorToInt((worldPostion.x - LDPostion.x) / m_board.m_gridSize.x);
            int gridY = Mathf.FloorToInt((worldPostion.y - LDPostion.y) / m_board.m_gridSize.y);
            // A release outside the grid skips this block, so m_firstAddStep keeps its value; the
            // release steps after the block still run.
            if (gridX >= 0 && gridX < m_board.m_gridCnt.x && gridY >= 0 && gridY < m_board.m_gridCnt.y)
            {
                if (m_touchSprite)
                {
                    Vector3 locPostion = m_touchSprite.transform.localPosition;
                    locPostion.x = worldPostion.x;
                    locPostion.y = worldPostion.y;
                    m_touchSprite.transform.localPosition = locPostion;
                }
                // Runs are straight: a move is drawn only when the finger is in the start cell's
                // column or row, so a diagonal move waits until the finger lines up. While
                // m_firstAddStep is set, a run is tried in any case.
                if (m_isTouch && m_touchTmpHeader)
                {
                    // x is Equal
                    if (gridX == m_touchGridBegin.x && gridY != m_touchGridBegin.y || m_firstAddStep)
                    {
                        bool doConnect = true;
                        Debug.Log("BaseTargetsBoard::Dragged from[" + m_touchGridBegin.x + "," + m_touchGridBegin.y + "]  to[" + gridX + "," + gridY + "] doConnect:" + doConnect);
                        if (doConnect)
                        {
                            // On success the run's end becomes the next start. On false the start
                            // stays, unless BoardConnectLine has moved it itself.
                            if (BoardConnectLine((int)m_touchGridBegin.x, (int)m_touchGridBegin.y, gridX, gridY))
                            {
                                m_touchGridBegin.x = gridX;
                                m_touchGridBegin.y = gridY;
                            }
                        }
                    }

                    // y is Equal
                    if (gridX != m_touchGridBegin.x && gridY == m_touchGridBegin.y || m_firstAddStep)
                    {
                        // Compares against the start cell as the column run above left it.
                        bool doConnect = true;
                        Debug.Log("BaseTargetsBoard::Dragged from[" + m_touchGridBegin.x + "," + m_touchGridBegin.y + "]  to[" + gridX + "," + gridY + "] doConnect:" + doConnect);
                        if (doConnect)
                        {
                            if (BoardConnectLine((int)m_touchGridBegin.x, (int)m_touchGridBegin.y, gridX, gridY))
                            {
                                m_touchGridBegin.x = gridX;
                                m_touchGridBegin.y = gridY;
                            }
                        }
                    }
                }
                else if (m_isTouch && m_gridStateInfo[gridX][gridY] % 10 == 1)
                {
                    // A touch that began without a usable dot picks a line up once the finger
                    // enters a cell that a line passes through: the line is cut after that cell,
                    // and its dot and that cell's position become current.
                    this.BoardCutLine(gridX, gridY);
                    m_touchTmpHeader = BoardLineGetHeader(gridX, gridY, out m_tmpStep);
                    m_touchGridBegin.x = gridX;
                    m_touchGridBegin.y = gridY;
                    m_isTouch = true;
                }
                // A release inside the grid disarms the start-direction check of m_firstAddStep.
                if (type == 2)
                {
                    m_firstAddStep = false;
                }
            }
            // Everything from here runs on every release, inside the grid or not.
            if (type == 2)
            {
                m_isTouch = false;
                // A dot that was pressed and then released with no line still holds the
                // temporary state 2, wherever the finger is released. It is reset here.
                if (m_gridStateInfo[m_tmpCurCheckHeader / 10][m_tmpCurCheckHeader % 10] == 2)
                {
                    m_gridStateInfo[m_tmpCurCheckHeader / 10][m_tmpCurCheckHeader % 10] = 0;
                }
                if (m_touchSprite)
                {
                    m_touchSprite.SetActive(false);
                }
                // On BoardNumLines boards every release checks the board, not only releases after
                // a dot was reached.
                if (IsBoardLineExt())
                {
                    m_needCheckPath = true;
                }

                if (m_needCheckPath)
                {
                    m_needCheckPath = false;
                    // BoardDotLine boards need every dot joined; every other type only needs every
                    // cell filled.
                    if (m_boardType10210 == BoardType10210.BoardDotLine)
                    {
                        DotLineDots_checkBoardState();
                    }
                    else
                    {
                        Ext_checkBoardState();
                    }
                }
            }
        }
        #endregion Touch event dispatch

        #region Line

        /*
		 * 线段见的连通和断开
		 * 连通的时候在线段和格子上被贴上特效
		 * @visible
		 * from 起始格子
		 */
        protected void BoardLineVisible(Vector2 from, Vector2 to, bool visible, DotHeader gridHeader = null)
        {
            // Draws or removes the single segment between two neighbouring cells and updates both
            // cells' link digits and the owning dot's length. Showing writes the entered cell's
            // tens digit and adds the hundreds step to the cell left, while hiding strips them
            // again. A given gridHeader takes the length change instead of m_touchTmpHeader.
            Debug.Log("BaseTargetsBoard::line_boardLineVisible from[" + from.x + "," + from.y + "] to[" + to.x + "," + to.y + "] visible:" + visible);
            // Only cells one step apart in x or y are handled; anything else, including the same
            // cell, changes nothing.
            if (from.x == to.x && Mathf.Abs(from.y - to.y) == 1 || Mathf.Abs(from.x - to.x) == 1 && from.y == to.y)
            {
                // The sprite between two cells is indexed by the lower of the two coordinates on
                // the moving axis.
                int gridX = from.x > to.x ? (int)to.x : (int)from.x;
                int gridY = from.y > to.y ? (int)to.y : (int)from.y;
                if (from.y == to.y)
                {
                    if (gridX >= 0 && gridX < m_board.m_gridCnt.x - 1 && gridY >= 0 && gridY < m_board.m_gridCnt.y)
                    {
                        Debug.Log("BaseTargetsBoard::line_boardLineVisible Row[" + gridX + "," + gridY + "]  visible:" + visible + "  m_touchTmpHeader:" + m_touchTmpHeader);
                        // Horizontal neighbours use row sprite [minX][y].
                        GameObject touchLine = m_lineSpritesRow[gridX][gridY];
                        touchLine.SetActive(visible);
                        GameObject grid = null;
                        // On BoardNumLines boards the highlight of the cell being entered is shown
                        // or hidden along with the segment.
                        if (IsBoardLineExt())
                        {
                            grid = m_gridSpritesSelect[(int)to.x][(int)to.y];
                            grid.SetActive(visible);
                        }
                        if (m_touchTmpHeader != null && visible)
                        {
                            m_touchTmpHeader.SetColor(touchLine);
                            touchLine.GetComponent<ObjectTag>().objectTag = m_touchTmpHeader.m_lineState;
                            if (grid != null)
                            {
                                m_touchTmpHeader.SetColor(grid);
                            }
                        }
                        // Colours go back to white only when a dot is current; the sprite is
                        // inactive either way.
                        if (m_touchTmpHeader != null && !visible)
                        {
                            touchLine.GetComponent<SpriteRenderer>().color = Color.white;
                            if (grid != null)
                            {
                                grid.GetComponent<SpriteRenderer>().color = Color.white;
                            }
                        }
                        if (!visible)
                        {
                            touchLine.GetComponent<ObjectTag>().objectTag = 0;
                        }
                    }
                }
                else if (from.x == to.x)
                {
                    if (gridY >= 0 && gridY < m_board.m_gridCnt.y - 1 && gridX >= 0 && gridX < m_board.m_gridCnt.x)
                    {
                        Debug.Log("BaseTargetsBoard::line_boardLineVisible COL[" + gridY + "," + gridX + "]  visible:" + visible + "  m_touchTmpHeader:" + m_touchTmpHeader);
                        // Vertical neighbours use column sprite [minY][x], the list's reversed
                        // index order.
                        GameObject touchLine = m_lineSpritesCol[gridY][gridX];
                        touchLine.SetActive(visible);
                        GameObject grid = null;
                        if (IsBoardLineExt())
                        {
                            grid = m_gridSpritesSelect[(int)to.x][(int)to.y];
                            grid.SetActive(visible);
                        }
                        if (grid != null)
                        {
                            grid.SetActive(visible);
                        }
                        if (m_touchTmpHeader != null && visible)
                        {
                            m_touchTmpHeader.SetColor(touchLine);
                            touchLine.GetComponent<ObjectTag>().objectTag = m_touchTmpHeader.m_lineState;
                            if (grid != null)
                            {
                                m_touchTmpHeader.SetColor(grid);
                            }
                        }
                        if (m_touchTmpHeader != null && !visible)
                        {
                            touchLine.GetComponent<SpriteRenderer>().color = Color.white;
                            if (grid != null)
                            {
                                grid.GetComponent<SpriteRenderer>().color = Color.white;
                            }
                        }

                        if (!visible)
                        {
                            touchLine.GetComponent<ObjectTag>().objectTag = 0;
                        }
                    }
                }
                // The move direction becomes a tens code for the entered cell, pointing back, and
                // a hundreds step for the cell left, pointing forward. Moving up from (0,0) to
                // (0,1) gives 10 and 300.
                if (visible)
                {
                    int curDirState = 0;
                    int addStateStep = 0;
                    if (from.x == to.x && from.y < to.y)
                    {//up
                        curDirState = 10;
                        addStateStep = 300;
                    }
                    else if (from.x == to.x && from.y > to.y)
                    {//down
                        curDirState = 30;
                        addStateStep = 100;
                    }
                    else if (from.y == to.y && from.x < to.x)
                    {//right
                        curDirState = 20;
                        addStateStep = 400;
                    }
                    else if (from.y == to.y && from.x > to.x)
                    {//left
                        curDirState = 40;
                        addStateStep = 200;
                    }
                    // An entered cell is overwritten whole, so any old hundreds digit is lost: a
                    // touch dot gets units 2 and a plain cell units 1. A dot that IsTouchHeader
                    // rejects keeps its state.
                    if (m_gridInnerInfo[(int)to.x][(int)to.y] != null) //有箭头如果是指向箭头 状态码+2
                    {
                        if (m_gridInnerInfo[(int)to.x][(int)to.y].IsTouchHeader())
                        {
                            m_gridStateInfo[(int)to.x][(int)to.y] = curDirState + 2; //方向值 
                        }
                    }
                    else
                    {
                        m_gridStateInfo[(int)to.x][(int)to.y] = curDirState + 1; //方向值 
                    }
                    // 格子本身状态设置
                    if (m_gridStateInfo[(int)from.x][(int)from.y] == 0)
                    {
                        // A cell left with state 0 is a line start and first gets its units digit:
                        // 2 for any dot, 1 otherwise.
                        if (m_gridInnerInfo[(int)from.x][(int)from.y] != null) //有箭头如果是指向箭头 状态码+2
                        {
                            m_gridStateInfo[(int)from.x][(int)from.y] = 2;
                        }
                        else
                        {
                            m_gridStateInfo[(int)from.x][(int)from.y] = 1;
                        }
                    }
                    // The hundreds step is added to what the cell holds: a start dot in state 2
                    // moving up becomes 302, and a line cell holding 11 that turns right becomes
                    // 411.
                    m_gridStateInfo[(int)from.x][(int)from.y] = m_gridStateInfo[(int)from.x][(int)from.y] + addStateStep;
                    // Each shown segment takes one unit of the owning dot's length, and each
                    // hidden one gives it back.
                    if (gridHeader)
                    {
                        gridHeader.ChangeLength(-1);
                    }
                    else if (m_touchTmpHeader)
                    {
                        m_touchTmpHeader.ChangeLength(-1);
                    }
                }
                else
                {
                    // The cell left loses its hundreds digit (411 becomes 11). A cell with no tens
                    // digit was the line's start and drops to 0, so a dot holding 302 returns to
                    // 0, not 2.
                    m_gridStateInfo[(int)from.x][(int)from.y] = m_gridStateInfo[(int)from.x][(int)from.y] % 100;
                    if (m_gridStateInfo[(int)from.x][(int)from.y] < 10)
                    {
                        m_gridStateInfo[(int)from.x][(int)from.y] = 0;
                    }

                    // The entered cell loses its tens digit but keeps hundreds and units (411
                    // becomes 401, 21 becomes 1). A value under 10 means no line is left there, so
                    // the cell is set to 0.
                    m_gridStateInfo[(int)to.x][(int)to.y] = Mathf.FloorToInt(m_gridStateInfo[(int)to.x][(int)to.y] * 1.0f / 100) * 100 + m_gridStateInfo[(int)to.x][(int)to.y] % 10;
                    if (m_gridStateInfo[(int)to.x][(int)to.y] < 10)
                    {
                        m_gridStateInfo[(int)to.x][(int)to.y] = 0;
                    }
                    if (gridHeader)
                    {
                        gridHeader.ChangeLength(1);
                    }
                    else if (m_touchTmpHeader)
                    {
                        m_touchTmpHeader.ChangeLength(1);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every segment after a cell by following hundreds digits forward, and credits the
        /// length back to the dot that owns the line. The cell and everything before it stay,
        /// except that clearHeader starts the walk one cell back, so the segment into the cell goes
        /// too. With (0,0) 302, (0,1) 411 and (1,1) 21, cutting at (0,1) hides one segment and
        /// leaves 302, 11 and 0.
        /// </summary>
        protected void BoardCutLine(int gridX, int gridY, bool clearHeader = false)
        {
            Debug.Log("BaseTargetsBoard::line_boardCutLine from grid[" + gridX + "," + gridY + "] clearHeader:" + clearHeader);
            Vector2 testGrid;
            testGrid.x = gridX;
            testGrid.y = gridY;
            if (clearHeader)
            {
                // Tens 1 steps to y-1, 2 to x-1, 3 to y+1 and 4 to x+1, which is the cell the line
                // came from.
                int curDirState = Mathf.FloorToInt((m_gridStateInfo[(int)testGrid.x][(int)testGrid.y] % 100) * 1.0f / 10);
                if (curDirState == 1)
                {
                    testGrid.y -= 1;
                }
                else if (curDirState == 2)
                {
                    testGrid.x -= 1;
                }
                else if (curDirState == 3)
                {
                    testGrid.y += 1;
                }
                else if (curDirState == 4)
                {
                    testGrid.x += 1;
                }

            }

            // The hundreds digit of the start cell gives the first segment; 0 means nothing
            // follows, and the loop does not run.
            int nextDirState = Mathf.FloorToInt((m_gridStateInfo[(int)testGrid.x][(int)testGrid.y] % 1000) * 1.0f / 100);

            int tmpStep;
            // The owner is found from the given cell before anything is cut, by walking back
            // through tens digits, and is passed on so that each hidden segment credits it rather
            // than m_touchTmpHeader.
            DotHeader header = BoardLineGetHeader(gridX, gridY, out tmpStep);
            int cycleCount = 0;
            Vector2 tmpNext;
            // Each hidden segment clears the next cell's tens digit, and the walk then reads that
            // cell's hundreds digit, stopping at the line's end.
            while (nextDirState > 0 || cycleCount > 400)
            {
                if (nextDirState == 1)
                {
                    tmpNext.x = testGrid.x;
                    tmpNext.y = testGrid.y - 1;
                } //down
                else if (nextDirState == 2)
                {
                    tmpNext.x = testGrid.x - 1;
                    tmpNext.y = testGrid.y;
                } // left
                else if (nextDirState == 3)
                {
                    tmpNext.x = testGrid.x;
                    tmpNext.y = testGrid.y + 1;
                } //up
                else if (nextDirState == 4)
                {
                    tmpNext.x = testGrid.x + 1;
                    tmpNext.y = testGrid.y;
                } //right
                else
                {
                    break;
                }
                // cut line
                this.BoardLineVisible(testGrid, tmpNext, false, header);
                testGrid = tmpNext;
                nextDirState = Mathf.FloorToInt((m_gridStateInfo[(int)testGrid.x][(int)testGrid.y] % 1000) * 1.0f / 100);
                cycleCount++;
            }
        }

        /// <summary>
        /// Extends the current line in a straight run from one cell towards another, one cell at a
        /// time. Other lines in the way are cut. The run stops at blocks, at the line's own start
        /// dot, or when the line is out of length. It returns false when the run was refused or
        /// stopped short, so the caller keeps its start cell (a run that reached the partner dot
        /// has already moved it onto that dot).
        /// </summary>
        protected bool BoardConnectLine(int gridFromX, int gridFromY, int gridToX, int gridToY)
        {
            // A run of zero length does nothing.
            if (gridToX == gridFromX && gridToY == gridFromY)
            {
                return false;
            }
            bool doNext = true;
            // Unit step per axis: moving from (2,1) to (2,4) gives 0 and +1.
            int distX = (gridToX == gridFromX) ? 0 : ((gridToX - gridFromX) / Mathf.Abs(gridToX - gridFromX));
            int distY = (gridToY == gridFromY) ? 0 : ((gridToY - gridFromY) / Mathf.Abs(gridToY - gridFromY));
            int curX = gridFromX;
            int curY = gridFromY;
            int maxCount = 0;//测试循环

            Debug.Log("BaseTargetsBoard::line_boardConnectLine from:[" + gridFromX + "," + gridFromY + "] to:[" + gridToX + "," + gridToY + "] dist:[" +
                distX + "," + distY + "]");
            //测试起始高度是否重合 第一次起始点判断
            if (m_gridInnerInfo[curX][curY] != null && m_firstAddStep)
            {
                // The run starts on the partner dot that was just reached. A move straight back
                // along the line that entered it is allowed, a move back and sideways turns the
                // line at the cell before the dot, and other moves are refused. A dot with no
                // incoming link passes the check.
                bool isSame = true;
                // Tens digit of the dot: the side the line came in from.
                int curDirState = Mathf.FloorToInt((m_gridStateInfo[curX][curY] % 100) * 1.0f / 10);//直线状态方向
                if (curDirState == 0)
                {
                    isSame = false;
                }
                else if ((curDirState == 1 && distY == -1) || (curDirState == 3 && distY == 1))
                {
                    // Straight back, for example after coming in from below (1) and now moving
                    // down: isSame turns false, and the run goes on from the dot over the line it
                    // came in on.
                    if (distX == 0)
                    {
                        isSame = false;
                    }
                    // Back and sideways at once, with the diagonal cell free: the line is cut back
                    // to the cell before the dot and is drawn again from there, sideways to the
                    // diagonal cell.
                    if (Mathf.Abs(distX) == 1 && m_gridInnerInfo[curX + distX][curY + distY] == null)
                    {
                        m_firstAddStep = false;
                        BoardCutLine(curX, curY + distY);
                        return BoardConnectLine(curX, curY + distY, curX + distX, curY + distY);
                    }
                }
                else if ((curDirState == 2 && distX == -1) || (curDirState == 4 && distX == 1))
                {
                    if (distY == 0)
                    {
                        isSame = false;
                    }
                    // The same turn for a line that came in from the side.
                    if (Mathf.Abs(distY) == 1 && m_gridInnerInfo[curX + distX][curY + distY] == null)
                    {
                        m_firstAddStep = false;
                        BoardCutLine(curX + distX, curY);
                        return BoardConnectLine(curX + distX, curY, curX + distX, curY + distY);
                    }
                }
                // A target cell on a line of the current dot's colour: the line is cut back to
                // that cell, and the next run starts there.
                if (m_gridInnerInfo[gridToX][gridToY] == null)
                {
                    if (CheckSameColorWithCurHeader(gridToX, gridToY))
                    {
                        BoardCutLine(gridToX, gridToY);
                        m_touchGridBegin.x = gridToX;
                        m_touchGridBegin.y = gridToY;
                        return false;
                    }
                }
                // Any other direction, such as going on up from a dot entered from below, is
                // refused, and the check stays armed for the next move.
                if (isSame)
                {
                    return false;
                }
                m_firstAddStep = false;//起始测试对了 以后就不需要测试了
            }

            // Steps one cell at a time from the start towards the target; each cell is checked
            // before its segment is drawn.
            while (curX != gridToX || curY != gridToY)
            {
                int nextX = curX + distX;
                int nextY = curY + distY;

                if (m_gridInnerInfo[nextX][nextY] == null)//next nonHeader
                {
                    bool nextIsSame = false;
                    Debug.Log("BaseTargetsBoard::line_boardConnectLine tmpNextX:[" + nextX + "," + nextY + "] state:" + m_gridStateInfo[nextX][nextY]);
                    // The next cell already holds a line. A line of another colour is cut from the
                    // cell before this one onwards, if the dot may still move; the dot's own line
                    // is cut after this cell, and no new segment is drawn into it.
                    if (m_gridStateInfo[nextX][nextY] > 10)//测试颜色是否一致
                    {
                        nextIsSame = CheckSameColorWithCurHeader(nextX, nextY);
                        Debug.Log("CutLine When Connect from[" + nextX + "," + nextY + "] isSameColor:" + nextIsSame);
                        if (!nextIsSame)
                        {
                            if (m_touchTmpHeader.CanMove(m_tmpStep))
                            {
                                // Stores the reverse of the cut line's entry side: 1 and 3 swap,
                                // as do 2 and 4.
                                int nextDirState = (m_gridStateInfo[nextX][nextY] % 100) / 10;
                                if (nextDirState == 1) m_headerIndexId = 3;
                                if (nextDirState == 3) m_headerIndexId = 1;
                                if (nextDirState == 2) m_headerIndexId = 4;
                                if (nextDirState == 4) m_headerIndexId = 2;
                                this.BoardCutLine(nextX, nextY, true);
                            }
                        }
                        else
                        {
                            this.BoardCutLine(nextX, nextY);
                        }
                    }
                    // Checked for every cell: when CanMove refuses m_tmpStep, the run ends and
                    // false is returned, leaving the start cell where it was.
                    if (m_touchTmpHeader != null)
                    {
                        doNext = m_touchTmpHeader.CanMove(m_tmpStep);
                        if (!doNext)
                        {
                            break;
                        }
                    }
                    // Entering a cell of the dot's own line draws nothing, since the segment into
                    // it already exists.
                    if (!nextIsSame)//颜色不一致就建立线段
                    {
                        //连线
                        this.BoardLineVisible(new Vector2(curX, curY), new Vector2(nextX, nextY), true);
                    }
                    // The first move fixes the axis: 1 for x, 2 for y.
                    if (m_searchAxis == 0)
                    {
                        if (distX != 0)
                        {
                            m_searchAxis = 1;
                        }
                        else if (distY != 0)
                        {
                            m_searchAxis = 2;
                        }
                    }

                    //准备下一个点
                    m_tmpStep++;
                    // m_tmpStep now matches the position of the cell the run has moved onto.
                    curX += distX;
                    curY += distY;
                    maxCount++;
                }
                else if (m_gridInnerInfo[nextX][nextY] != null)//next is Header
                {
                    Debug.Log("BaseTargetsBoard::line_boardConnectLine has obj tmpNextX:[" + nextX + "," + nextY + "] state:" + m_gridStateInfo[nextX][nextY]);
                    // Meeting its own start dot cuts the whole line from that dot, clears the axis
                    // and leaves doNext true, so the caller moves its start to the finger's cell.
                    if (m_gridInnerInfo[nextX][nextY] == m_touchTmpHeader) //第二次或多次经过自己 停止 并且删除后面的
                    {
                        if (distX == 1) { m_headerIndexId = 2; }
                        if (distX == -1) { m_headerIndexId = 4; }
                        if (distY == 1) { m_headerIndexId = 1; }
                        if (distY == -1) { m_headerIndexId = 3; }
                        this.BoardCutLine(nextX, nextY);
                        m_searchAxis = 0;//经过自己了就第一次搜索方向
                        break;
                    }
                    // A connectable dot is entered only when it is a touch dot with the same
                    // m_lineState, that is the partner. Any other connectable dot, like a block,
                    // ends the run with false.
                    if (m_gridInnerInfo[nextX][nextY].CanConnect())//下一个格子有潜在路线可以连接
                    {
                        if (m_touchTmpHeader != null && m_gridInnerInfo[nextX][nextY].IsTouchHeader() && m_touchTmpHeader.m_lineState == m_gridInnerInfo[nextX][nextY].m_lineState)
                        {
                            //TestConnectThoughOneInnerHeader
                            this.BoardLineVisible(new Vector2(curX, curY), new Vector2(nextX, nextY), true);
                            m_tmpStep++;
                            Singleton<SoundManager>.instance.PlaySound("Connect");
                            // Reaching the partner dot marks the board for a win check on release,
                            // and arms the re-check done through m_firstAddStep. The drag goes on
                            // from the dot itself, even when the finger has passed beyond it.
                            m_needCheckPath = true;
                            m_firstAddStep = true;
                            m_touchGridBegin.x = nextX;
                            m_touchGridBegin.y = nextY;
                            doNext = false;
                            break;
                        }
                        else
                        {
                            doNext = false;
                            break;
                        }
                    }
                    else if (m_gridInnerInfo[nextX][nextY].IsBlock())
                    {
                        doNext = false;
                        break;
                    }
                    else
                    {
                        // A dot that is neither connectable nor a block ends the run with doNext
                        // still true.
                        maxCount++;
                        break;
                    }
                }

                // Caps a run at 100 cells.
                if (maxCount >= 100)//测试循环
                {
                    break;
                }
            }
            return doNext;
        }

        /*
		 * 检测格子上的线颜色是否与当前起点一致
		 * gridToX x坐标
		 * gridToY y坐标
		 * 
		 */
        protected bool CheckSameColorWithCurHeader(int gridToX, int gridToY)
        {
            // True only when a dot is current, has a SpriteRenderer, and the segment entering the
            // cell, chosen by the cell's tens digit, has the same red, green and blue; alpha is
            // ignored. A cell with tens 0 gives false.
            if (m_touchTmpHeader)
            {
                SpriteRenderer sp = m_touchTmpHeader.GetComponent<SpriteRenderer>();
                if (sp)
                {
                    Color curColor = sp.color;
                    Color nextGridColor = Color.white;
                    int curDirState = Mathf.FloorToInt((m_gridStateInfo[gridToX][gridToY] % 100) * 1.0f / 10);
                    if (curDirState <= 0)
                    {
                        return false;
                    }
                    if (curDirState == 1)
                    {
                        // Tens 1 picks the column sprite between (x,y-1) and (x,y); 2, 3 and 4
                        // pick the sprite to the left, above and right in the same way.
                        nextGridColor = m_lineSpritesCol[gridToY - 1][gridToX].GetComponent<SpriteRenderer>().color;
                    }
                    else if (curDirState == 2)
                    {
                        nextGridColor = m_lineSpritesRow[gridToX - 1][gridToY].GetComponent<SpriteRenderer>().color;
                    }
                    else if (curDirState == 3)
                    {
                        nextGridColor = m_lineSpritesCol[gridToY][gridToX].GetComponent<SpriteRenderer>().color;
                    }
                    else if (curDirState == 4)
                    {
                        nextGridColor = m_lineSpritesRow[gridToX][gridToY].GetComponent<SpriteRenderer>().color;
                    }
                    if (curColor.r == nextGridColor.r && curColor.g == nextGridColor.g && curColor.b == nextGridColor.b)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks back through tens digits to the line's first cell and returns its dot when that
        /// dot IsTouchHeader, else null. step gets the given cell's position with the dot as 1:
        /// with (0,0) 302, (0,1) 411 and (1,1) 21, starting at (1,1) walks through (0,1) to (0,0)
        /// and gives 3. A cell with tens 0 gives 1 and its own dot.
        /// </summary>
        private DotHeader BoardLineGetHeader(int gridX, int gridY, out int step)
        {
            int curState = Mathf.FloorToInt((m_gridStateInfo[gridX][gridY] % 100) * 1.0f / 10);
            int curGridX = gridX;
            int curGridY = gridY;
            int curStep = 1;
            // The walk stops after 200 cells at most.
            while (curState > 0 && curStep < 200)
            {
                if (curState == 1) curGridY--;
                if (curState == 2) curGridX--;
                if (curState == 3) curGridY++;
                if (curState == 4) curGridX++;
                curState = Mathf.FloorToInt((m_gridStateInfo[curGridX][curGridY] % 100) * 1.0f / 10);
                ++curStep;
            }
            step = curStep;
            if (m_gridInnerInfo[curGridX][curGridY] != null && m_gridInnerInfo[curGridX][curGridY].IsTouchHeader())
            {
                return m_gridInnerInfo[curGridX][curGridY];
            }

            return null;
        }

        #endregion Line


        /// <summary>
        /// True for every board type from BoardNumLines to BoardNumLines, inclusive, that is for
        /// BoardNumLines only.
        /// </summary>
        protected bool IsBoardLineExt()
        {
            return (m_boardType10210 >= BoardType10210.BoardNumLines && m_boardType10210 <= BoardType10210.BoardNumLines);
        }

        /*
		 * 检测当前是否胜利
		 */
        protected void DotLineDots_checkBoardState(bool checkHint = false)
        {
            // Win rule for BoardDotLine: every dot cell must have units digit 2, so a line starts
            // or ends there, and then no cell may be empty. checkHint skips both tests and always
            // wins, with a longer delay.
            bool hasFindAnswer = true;
            for (int i = 0; i < m_gridInnerInfo.Count; ++i)
            {
                for (int j = 0; j < m_gridInnerInfo[i].Count; ++j)  //全部格子都要满足
                {
                    // The break leaves only the inner loop; later columns are still scanned, but
                    // the result stays false.
                    if (m_gridInnerInfo[i][j] != null && (m_gridStateInfo[i][j] % 10) != 2)
                    {
                        Debug.Log("BaseTargetsBoard::dotLine_checkBoardState [" + i + "," + j + "] state:" + m_gridStateInfo[i][j]);
                        hasFindAnswer = false;
                        break;
                    }
                }
            }
            if (hasFindAnswer && !checkHint)
            {
                for (int i = 0; i < m_gridStateInfo.Count; ++i)
                {
                    for (int j = 0; j < m_gridStateInfo[i].Count; ++j)
                    {
                        // Every dot is joined but a cell is still empty, so instead of a win a
                        // sound and the hint clip play.
                        if (m_gridStateInfo[i][j] % 10 == 0)
                        {
                            Debug.Log("Check Line Grid Not Fill...");
                            //提示：有一个或多个格子空着
                            m_hintNotFill = true;
                            Singleton<SoundManager>.instance.PlaySound("Jump");
                            if (m_divZeroAniamtion)
                            {
                                m_divZeroAniamtion.Stop();
                                m_divZeroAniamtion.Play("hint");
                            }
                            return;
                        }
                    }
                }
            }
            if (checkHint)
            {
                hasFindAnswer = true;
            }
            if (hasFindAnswer)
            {
                Debug.Log("Check Line Win...");
                m_findAnswer = true;

                // A delay of 0.8 after a hint, 0.5 after a player's move.
                if (checkHint)
                {
                    MapBoard.instanceMe().WinGameDelay(0.8f);
                }
                else
                {
                    MapBoard.instanceMe().WinGameDelay(0.5f);
                }
            }
        }

        /*
		 * 检测当前是否胜利-Ext
		 */
        protected void Ext_checkBoardState(bool checkHint = false)
        {
            // Win rule for every type but BoardDotLine: every cell's units digit must be non-zero,
            // so a line or line end covers each cell. checkHint wins without this test.
            bool isFilled = true;
            for (int i = 0; i < m_gridStateInfo.Count; ++i)
            {
                for (int j = 0; j < m_gridStateInfo[i].Count; ++j)
                {
                    // As in the dot check, the break leaves only the inner loop.
                    if (m_gridStateInfo[i][j] % 10 == 0)
                    {
                        isFilled = false;
                        Debug.Log("Ext_checkBoardState i:" + i + ",j:" + j);
                        break;
                    }
                }
            }

            if (isFilled || checkHint)
            {
                // On BoardNumLines boards each NumHeader's number is set to 0 before the win is
                // reported.
                if (BoardType10210.BoardNumLines == m_boardType10210)
                {
                    for (int i = 0; i < m_gridInnerInfo.Count; ++i)
                    {
                        for (int j = 0; j < m_gridInnerInfo[i].Count; ++j)
                        {
                            if (m_gridInnerInfo[i][j] != null && m_gridInnerInfo[i][j].m_gridType == GridType10210.NumHeader)
                            {
                                m_gridInnerInfo[i][j].SetHRNum(0);
                            }
                        }
                    }
                }

                Debug.Log("Check Line Ext Win...");
                m_findAnswer = true;
                MapBoard.instanceMe().WinGame();
            }
        }
    }
}
