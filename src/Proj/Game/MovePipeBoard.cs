/*
 * Runs a sliding-pipe puzzle on the Board beside it. Child tiles are registered into a cell table
 * indexed [x][y], the player drags movable tiles into empty neighbouring cells, and a route trace
 * from the start tiles decides the win. Pressed, Dragged and Released all feed
 * ActionDragAndReleased, which keeps its touch fields across one gesture, while only
 * BoardSlideGrid changes which cell a tile occupies. CheckBoardState runs MovePipeCheckBoardState,
 * whose recursive CheckGridPath records visited cells in m_pipeMoveGridPath, and RollBallAction
 * then walks that list one tile per call until it asks MapBoard for the win. A second handler set,
 * active only in the editor's edit mode, moves, creates, rotates and deletes tiles, and GetMapInfo
 * writes the children out as a level string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.UI;

namespace Game.Proj.Game
{
    /// <summary>
    /// Board supplies the grid size, cell count, hit tests and index-to-position conversion used
    /// throughout, and RequireComponent makes Unity add one so the GetComponent in Awake finds it.
    /// </summary>
    [RequireComponent(typeof(Board))]
    public class MovePipeBoard : MonoBehaviour
    {
        public BoardType10211 m_boardType10211;
        /// <summary>
        /// Drag distance in board-local units, measured on each axis from the press point, past
        /// which a held tile commits to a one-cell slide in the dominant direction.
        /// </summary>
        public float m_maxMoveDist;
        /// <summary>
        /// Offset on one axis past which a drag locks to that axis and the tile starts following
        /// the finger; until one axis passes it after a press, the tile does not move. Because the
        /// slide test runs first, a value above m_maxMoveDist lets a slide happen before any free
        /// drag is shown.
        /// </summary>
        public float m_minMoveDist;

        /// <summary>
        /// Cached from the required Board in Awake and used for every size, count and position
        /// lookup.
        /// </summary>
        private Board m_board;
        /// <summary>
        /// Cell table of gridCnt.x lists holding gridCnt.y entries each; only MovePipe tiles are
        /// stored, so balls and hint tiles take no cell and never block a slide or CanMove.
        /// </summary>
        private List<List<MovePipe>> m_gridInnerInfo;
        /// <summary>
        /// Cells of start tiles packed as x*10+y, filled during registration and read by
        /// MovePipeCheckBoardState; a key decodes back to the same cell only while y stays below
        /// 10.
        /// </summary>
        List<int> m_gridHeader;

        /// <summary>
        /// While true, MovePipeCheckBoardState reports no win at once; ResetMe sets it back to
        /// false.
        /// </summary>
        private bool m_findAnswer;
        /// <summary>
        /// Column and row of the tile held since the press, or -1 when none is held; both are
        /// cleared on every release.
        /// </summary>
        private int m_touchGridIndexX;
        private int m_touchGridIndexY;
        /// <summary>
        /// True from a press that picks a tile until a successful slide or the release, and gates
        /// all drag handling.
        /// </summary>
        private bool m_isTouch;
        /// <summary>
        /// Centre coordinates of the first and last cell along x (the next field does the same
        /// along y), computed in ResetMe and used to clamp a free drag.
        /// </summary>
        private Vector2 m_gridXRange;
        private Vector2 m_gridYRange;
        /// <summary>
        /// Axis lock of the current drag: 0 none, 1 along x, 2 along y; set back to 0 on each
        /// press.
        /// </summary>
        private int m_isMoveDiect;
        private Vector2 m_touchGridBegin;
        /// <summary>
        /// Centre of the pressed cell as TouchBoard reported it; a free drag places the tile at
        /// this position plus the finger's offset.
        /// </summary>
        private Vector3 m_touchGridPos;
        /// <summary>
        /// Press point in board-local coordinates, the origin for every drag offset in the gesture.
        /// </summary>
        private Vector2 m_touchPointBegin;

        /// <summary>
        /// Mirrors the last ShowAnswer call, so a slide hides hint tiles only when they are
        /// showing.
        /// </summary>
        private bool m_isHintShow;

        /// <summary>
        /// Set by the first charged hint after a reset, so doHint runs at most once until ResetMe
        /// clears it.
        /// </summary>
        private bool m_isOnHint;
        /// <summary>
        /// Index of the next m_pipeMoveGridPath entry RollBallAction hands the ball to;
        /// CheckBoardState sets it to 0.
        /// </summary>
        private int m_pathIndex;
        /// <summary>
        /// Cells in the order CheckGridPath entered them, failing cells included; RollBallAction
        /// replays this order.
        /// </summary>
        List<Vector2> m_pipeMoveGridPath;

        /// <summary>
        /// Set during one header's trace when it stops at a PMEnd tile; without it the header
        /// fails.
        /// </summary>
        private bool m_exitEnd;
        /// <summary>
        /// Set during one header's trace when a link breaks: a tile rejecting its entry port, a
        /// port leading off the board, or a port leading into an empty cell.
        /// </summary>
        private bool m_exitNoConnect;
        /// <summary>
        /// Packed key of the header being traced, stamped on each tile the trace goes through so
        /// the route can be highlighted afterwards.
        /// </summary>
        private int m_tmpCurCheckHeader;
        private MovePipe m_touchTmpHeader;
        /// <summary>
        /// Hint tiles collected at registration; ShowAnswer toggles them and an editor move takes
        /// one out before adding it again.
        /// </summary>
        private List<MovePipeAnswer> m_gridVector;

        /// <summary>
        /// Object picked by the last edit press, or null; DraggedEdite moves it and ReleasedEdite
        /// commits or restores it.
        /// </summary>
        private GameObject m_editeSelectGrid;
        /// <summary>
        /// True once an edit drag moved the pick over the board, turning the release into a move
        /// instead of a click.
        /// </summary>
        private bool m_isEditMove;
        /// <summary>
        /// Cell under the edit press, used to clear the old table and header entries and to put a
        /// cancelled drag back.
        /// </summary>
        private Vector2 m_selectGridOrignIndex;
        /// <summary>
        /// Set after Start's first AddTouch so OnEnable subscribes only on later re-enables.
        /// </summary>
        private bool m_isStarted;

        /// <summary>
        /// Ball found at the last registration, kept for MoveBall and handed to each tile in
        /// RollBallAction; with several balls among the children the last one registered is kept.
        /// </summary>
        [HideInInspector]
        public RollBall m_rollBallGrid;

        #region MonoBehaviour_FUNC
        /// <summary>
        /// Unsubscribes this board and also switches the shared InputController off, so the next
        /// AddTouch, here or on another board, has to enable it again.
        /// </summary>
        private void OnDisable()
        {
            RemoveTouch();
        }

        // Only a board enabled again after Start takes its input back here: a new board's first
        // AddTouch waits for Start, after the board it replaces has switched input off.
        private void OnEnable()
        {
            if (m_isStarted)
            {
                AddTouch();
            }
        }

        /// <summary>
        /// Runs before OnEnable and Start on this object, so the Board reference, the lists and the
        /// sized table exist before any handler or ResetMe uses them; each is created only if still
        /// null.
        /// </summary>
        protected virtual void Awake()
        {
            Debug.Log("PipeBoard Awake()......");

            if (this.m_board == null)
            {
                this.m_board = base.GetComponent<Board>();
            }
            if (this.m_gridHeader == null)
            {
                this.m_gridHeader = new List<int>();
            }
            if (this.m_gridVector == null)
            {
                this.m_gridVector = new List<MovePipeAnswer>();
            }
            if(this.m_pipeMoveGridPath == null)
            {
                this.m_pipeMoveGridPath = new List<Vector2>();
            }

            // On this first call the table is built at gridCnt's current size; later calls only
            // null its entries, so the size set here stays for the life of the component.
            ClearGridConnectInfo();
        }

        /// <summary>
        /// Subscribes the play handlers and, when an EditItem exists, the edit handlers too; both
        /// sets listen at once and each returns early unless its mode applies. Calling it twice
        /// without RemoveTouch adds every handler twice, since += on a delegate appends.
        /// </summary>
        protected virtual void AddTouch()
        {
            // Another board's RemoveTouch may have switched the shared controller off, so it is
            // enabled before subscribing.
            if(!Singleton<InputController>.instance.isActiveAndEnabled)
            {
                Singleton<InputController>.instance.enabled = true;
            }
            Singleton<InputController>.instance.pressed += Pressed;
            Singleton<InputController>.instance.dragged += Dragged;
            Singleton<InputController>.instance.released += Released;

            if(EditItem.Editinstance() != null)
            {
                Singleton<InputController>.instance.pressed += PressedEdite;
                Singleton<InputController>.instance.dragged += DraggedEdite;
                Singleton<InputController>.instance.released += ReleasedEdite;
            }
        }

        /// <summary>
        /// Removes what AddTouch added, but the edit handlers come off only if an EditItem still
        /// exists at this point.
        /// </summary>
        protected virtual void RemoveTouch()
        {
            Singleton<InputController>.instance.pressed -= Pressed;
            Singleton<InputController>.instance.dragged -= Dragged;
            Singleton<InputController>.instance.released -= Released;

            if (EditItem.Editinstance() != null)
            {
                Singleton<InputController>.instance.pressed -= PressedEdite;
                Singleton<InputController>.instance.dragged -= DraggedEdite;
                Singleton<InputController>.instance.released -= ReleasedEdite;
            }

            Singleton<InputController>.instance.enabled = false;
        }

        // Use this for initialization
        void Start()
        {
            AddTouch();
            m_isStarted = true;

            // ResetMe registers the children that exist by now, including any made by
            // CreateMovePipe with doConnect false.
            ResetMe();
        }
        #endregion

        #region PUBLIC_FUNC

        /// <summary>
        /// Returns the board to its starting layout: clears hint and touch state, recomputes the
        /// drag bounds, registers every child again at its original cell and hides the hint tiles.
        /// </summary>
        public void ResetMe()
        {
            // The state is held at eTranEnter during the reset, so touches are ignored until the
            // board is rebuilt. It switches to eTranWaiteAnswer at the end.
            MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranEnter;

            this.m_isOnHint = false;

            m_findAnswer = false;
            this.m_touchGridIndexX = -1;
            this.m_touchGridIndexY = -1;

            // Centre of the first and last cell along x, with the board centred on local 0.
            // Example: gridSize.x 1 and gridCnt.x 4 give -2+0.5 = -1.5 and -2+4-0.5 = 1.5.
            this.m_gridXRange.x = -this.m_board.m_gridSize.x * this.m_board.m_gridCnt.x * 0.5f + this.m_board.m_gridSize.x * 0.5f;
            this.m_gridXRange.y = -this.m_board.m_gridSize.x * this.m_board.m_gridCnt.x * 0.5f + this.m_board.m_gridSize.x * this.m_board.m_gridCnt.x - this.m_board.m_gridSize.x * 0.5f;
            // Same bounds along y, from gridSize.y and gridCnt.y.
            this.m_gridYRange.x = -this.m_board.m_gridSize.y * this.m_board.m_gridCnt.y * 0.5f + this.m_board.m_gridSize.y * 0.5f;
            this.m_gridYRange.y = -this.m_board.m_gridSize.y * this.m_board.m_gridCnt.y * 0.5f + this.m_board.m_gridSize.y * this.m_board.m_gridCnt.y - this.m_board.m_gridSize.y * 0.5f;

            // Cleared so that only a ball still among the children, found in the pass below, stays
            // registered.
            m_rollBallGrid = null;

            ConnectAllChildPipeToMe();

            // Runs after the hint list is rebuilt, since ShowAnswer reaches hint tiles only
            // through that list.
            ShowAnswer(false);

            MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranWaiteAnswer;
        }
        /// <summary>
        /// Builds the table on first use as gridCnt.x lists of gridCnt.y nulls, e.g. gridCnt (3,2)
        /// gives three lists of two; later calls keep that size and only null every entry.
        /// </summary>
        private void ClearGridConnectInfo()
        {
            if (this.m_gridInnerInfo == null)
            {
                this.m_gridInnerInfo = new List<List<MovePipe>>();
                for (int i = 0; i < this.m_board.m_gridCnt.x; ++i)
                {
                    List<MovePipe> tmpList = new List<MovePipe>();
                    this.m_gridInnerInfo.Add(tmpList);

                    for (int j = 0; j < this.m_board.m_gridCnt.y; ++j)
                    {
                        tmpList.Add(null);
                    }
                }
            }
            else
            {
                for (int i = 0; i < this.m_gridInnerInfo.Count; ++i)
                {
                    for (int j = 0; j < this.m_gridInnerInfo[i].Count; ++j)
                    {
                        this.m_gridInnerInfo[i][j] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the cell table, header list and hint list from the children. Each child is
        /// re-registered through the board at its original cell, and headers are collected.
        /// </summary>
        private void ConnectAllChildPipeToMe()
        {
            // The table, headers and hint list are emptied first so a repeated reset does not list
            // any tile twice.
            ClearGridConnectInfo();

            m_gridHeader.Clear();
            m_gridVector.Clear();

            for (int i = 0; i < base.transform.childCount; ++i)
            {
                Transform tran = base.transform.GetChild(i);

                // Children without a GridInfo are passed too and ignored inside.
                DoConnectGridToBoard(tran, true, true);
            }
        }

        /// <summary>
        /// addToHead false leaves a start tile off the header list. An editor move takes the tile's
        /// old cell off that list before it re-places the tile here, so it is listed once.
        /// </summary>
        protected void DoConnectGridToBoard(Transform tran, bool addToHead = true, bool useOrign = false)
        {
            // Unity's bool test on tran and on the component also treats a destroyed object as
            // missing.
            if (tran && tran.GetComponent<GridInfo>())
            {
                GridInfo gridInfo = tran.GetComponent<GridInfo>();

                // The Board call decides whether the tile is accepted; only then is its gridIndex
                // read below, so a refused tile stays out of the table, the header list and the
                // hint list.
                if (this.m_board.ConnectGridToBoard(gridInfo, useOrign))
                {
                    if(gridInfo != null)
                    {
                        MovePipe mp = tran.GetComponent<MovePipe>();
                        if (mp)
                        {
                            mp.movePipeBoard = this;

                            // A tile registered on an occupied cell overwrites that entry; the
                            // earlier tile stays a child but no longer counts for slides or
                            // traces.
                            m_gridInnerInfo[(int)gridInfo.gridIndex.x][(int)gridInfo.gridIndex.y] = mp;

                            mp.ResetMe();

                            // Example: a start tile at cell (3,4) adds key 34; with addToHead
                            // false it is left out.
                            if(mp.m_gridType == GridType10211.PMHeard && addToHead)
                            {
                                m_gridHeader.Add((int)(gridInfo.gridIndex.x * 10 + gridInfo.gridIndex.y));
                            }
                        }
                        // A ball takes no table cell, so pipes can slide under it; it is given z
                        // -4 and hint tiles z -3, keeping the two kinds at separate depths.
                        RollBall rb = tran.GetComponent<RollBall>();
                        if(rb)
                        {
                            rb.gridIndex = gridInfo.gridIndex;
                            m_rollBallGrid = rb;
                            Vector3 pos = rb.transform.localPosition;
                            pos.z = -4.0f;
                            rb.transform.localPosition = pos;
                        }
                        // Hint tiles are listed for ShowAnswer and likewise take no table cell.
                        MovePipeAnswer mpa = tran.GetComponent<MovePipeAnswer>();
                        if (mpa)
                        {
                            mpa.gridIndex = gridInfo.gridIndex;
                            m_gridVector.Add(mpa);

                            Vector3 pos = mpa.transform.localPosition;
                            pos.z = -3.0f;
                            mpa.transform.localPosition = pos;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Play input counts only in eTranWaiteAnswer, which ResetMe sets at its end and a winning
        /// CheckBoardState leaves; action 1 marks a press.
        /// </summary>
        public void Pressed(PointerActionInfo pointerActionInfo)
        {
            if(MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            ActionDragAndReleased(pointerActionInfo, 1);
        }
        /// <summary>
        /// Same gate as Pressed; action 2 marks a drag step.
        /// </summary>
        public void Dragged(PointerActionInfo pointerActionInfo)
        {
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            ActionDragAndReleased(pointerActionInfo, 2);
        }
        /// <summary>
        /// Same gate; action 3 marks a release, which also ends the hold.
        /// </summary>
        public void Released(PointerActionInfo pointerActionInfo)
        {
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            ActionDragAndReleased(pointerActionInfo, 3);
        }

        /// <summary>
        /// Handles the three phases with shared fields: a press picks the tile, a drag or the
        /// release may slide it one cell or move it freely along one axis, and the release also
        /// snaps it and drops the hold.
        /// </summary>
        private void ActionDragAndReleased(PointerActionInfo pointerActionInfo, int action)
        {
            // While the editor is in edit mode only the edit handlers act on these events.
            if(EditItem.Editinstance() != null)
            {
                if(EditItem.Editinstance().IsEditeModel())
                {
                    return;
                }
            }

            // A gesture begun over UI never reaches the board, including its release.
            if (pointerActionInfo.startedOverUI)
            {
                return;
            }
            Vector2 touchPosition;
            int index_x;
            int index_y;
            Vector3 boardPos;
            Vector2 gridPos;
            // TouchBoard gives the point, the cell under it and that cell's centre; the result
            // gates the press and drag code but not the release block at the end.
            bool isTouchBoard = this.m_board.TouchBoard(pointerActionInfo, out touchPosition, out boardPos, out index_x, out index_y, out gridPos);

            Debug.Log("MovePipeBoard [" + index_x.ToString() + "," + index_y.ToString() + "]......res:" + isTouchBoard.ToString());

            // Shifts the point by this object's local position so it is compared in the same space
            // as tile localPositions and the range fields.
            touchPosition.x -= this.transform.localPosition.x;
            touchPosition.y -= this.transform.localPosition.y;

            if (isTouchBoard)
            {
                if (action == 1)
                {
                    // Each press starts with no axis lock.
                    this.m_isMoveDiect = 0;

                    this.m_touchGridBegin.x = index_x;
                    this.m_touchGridBegin.y = index_y;
                    this.m_touchPointBegin = touchPosition;
                    this.m_touchGridPos = gridPos;

                    m_isTouch = false;
                    // Only a tile whose IsMoveGrid is true and whose m_isMoveStateTmp is false can
                    // be held; an empty cell or any other tile leaves m_isTouch false and the drag
                    // code idle.
                    if (this.m_gridInnerInfo[index_x][index_y] != null && this.m_gridInnerInfo[index_x][index_y].IsMoveGrid())
                    {
                        if(!this.m_gridInnerInfo[index_x][index_y].m_isMoveStateTmp)
                        {
                            m_isTouch = true;

                            this.m_touchGridIndexX = index_x;
                            this.m_touchGridIndexY = index_y;
                        }
                    }

                    Debug.Log("BaseTargetsBoard::rollball touchbegin[" + this.m_touchPointBegin.x.ToString() + "," + this.m_touchPointBegin.y.ToString() + "] m_isTouch:" + m_isTouch.ToString());

                }
                else if (action == 2|| action == 3)
                {
                    // A drag event off the board skips all of this, so the tile waits where it is
                    // until the release snaps it.
                    if(m_isTouch && this.m_touchGridIndexX >= 0 && this.m_touchGridIndexY >= 0)
                    {
                        // Once the finger passes m_maxMoveDist along either axis, the tile snaps
                        // one cell along the dominant axis. BoardSlideGrid clears m_isTouch, so a
                        // single press moves a tile at most one cell.
                        if (Mathf.Abs(touchPosition.x - this.m_touchPointBegin.x) > this.m_maxMoveDist || Mathf.Abs(touchPosition.y - this.m_touchPointBegin.y) > this.m_maxMoveDist)
                        {
                            // The larger offset picks the slide axis and ties go to y; e.g. dx 0.6
                            // and dy 0.4 slide along x.
                            if(Mathf.Abs(touchPosition.x - this.m_touchPointBegin.x) > Mathf.Abs(touchPosition.y - this.m_touchPointBegin.y))
                            {
                                if (touchPosition.x > this.m_touchPointBegin.x)
                                {
                                    Debug.Log("BaseTargetsBoard::rollball right touchmove[" + this.m_touchPointBegin.x.ToString() + "," + this.m_touchPointBegin.y.ToString() + "]point[" + touchPosition.x.ToString() + "," + touchPosition.y.ToString() + "] from:[" + this.m_touchGridIndexX.ToString() + "," + this.m_touchGridIndexY.ToString() + "]");

                                    // Direction codes passed on are 4 for x+1, 2 for x-1, 3 for
                                    // y+1 and 1 for y-1. When the target is off the board or
                                    // occupied, BoardSlideGrid refuses and m_isTouch stays set, so
                                    // the tile keeps following the finger.
                                    this.BoardSlideGrid(this.m_touchGridIndexX, this.m_touchGridIndexY, this.m_touchGridIndexX + 1, this.m_touchGridIndexY, 4);

                                    // Hint tiles are hidden on any slide attempt, whether or not
                                    // the slide happened.
                                    if (this.m_isHintShow)
                                    {
                                        this.ShowAnswer(false);
                                    }

                                }
                                else
                                {
                                    Debug.Log("BaseTargetsBoard::rollball left touchmove[" + this.m_touchPointBegin.x.ToString() + "," + this.m_touchPointBegin.y.ToString() + "]point[" + touchPosition.x.ToString() + "," + touchPosition.y.ToString() + "] from:[" + this.m_touchGridIndexX.ToString() + "," + this.m_touchGridIndexY.ToString() + "]");

                                    this.BoardSlideGrid(this.m_touchGridIndexX, this.m_touchGridIndexY, this.m_touchGridIndexX - 1, this.m_touchGridIndexY, 2);

                                    if (this.m_isHintShow)
                                    {
                                        this.ShowAnswer(false);
                                    }

                                }
                            }
                            else
                            {
                                if (touchPosition.y > this.m_touchPointBegin.y)
                                {
                                    Debug.Log("BaseTargetsBoard::rollball up touchmove[" + this.m_touchPointBegin.x.ToString() + "," + this.m_touchPointBegin.y.ToString() + "] point[" + touchPosition.x.ToString() + "," + touchPosition.y.ToString() + "] from:[" + this.m_touchGridIndexX.ToString() + "," + this.m_touchGridIndexY.ToString() + "]");

                                    this.BoardSlideGrid(this.m_touchGridIndexX, this.m_touchGridIndexY, this.m_touchGridIndexX, this.m_touchGridIndexY + 1, 3);

                                    if (this.m_isHintShow)
                                    {
                                        this.ShowAnswer(false);
                                    }
                                }
                                else
                                {
                                    Debug.Log("BaseTargetsBoard::rollball down touchmove[" + this.m_touchPointBegin.x.ToString() + "," + this.m_touchPointBegin.y.ToString() + "] point[" + touchPosition.x.ToString() + "," + touchPosition.y.ToString() + "] from:[" + this.m_touchGridIndexX.ToString() + "," + this.m_touchGridIndexY.ToString() + "]");

                                    this.BoardSlideGrid(this.m_touchGridIndexX, this.m_touchGridIndexY, this.m_touchGridIndexX, this.m_touchGridIndexY - 1, 1);

                                    if (this.m_isHintShow)
                                    {
                                        this.ShowAnswer(false);
                                    }
                                }
                            }
                        }
                        // Still holding here means no slide took place, so the tile follows the
                        // finger along one axis.
                        if(m_isTouch)
                        {
                            // The axis is worked out again on every event; oldDirect restores the
                            // previous lock when the new axis is blocked, so a blocked direction
                            // never takes over.
                            int oldDirect = this.m_isMoveDiect;
                            // When both offsets pass m_minMoveDist the larger one picks the axis;
                            // when neither does, the last lock stays. Example: minimum 0.1 with dx
                            // 0.3 and dy 0.05 gives axis 1.
                            if(Mathf.Abs(touchPosition.x - this.m_touchPointBegin.x) > this.m_minMoveDist && Mathf.Abs(touchPosition.y - this.m_touchPointBegin.y) > this.m_minMoveDist)
                            {
                                if (Mathf.Abs(touchPosition.x - this.m_touchPointBegin.x) > Mathf.Abs(touchPosition.y - this.m_touchPointBegin.y))
                                {
                                    this.m_isMoveDiect = 1;
                                }
                                else
                                {
                                    this.m_isMoveDiect = 2;
                                }
                            }
                            else if(Mathf.Abs(touchPosition.x - this.m_touchPointBegin.x) > this.m_minMoveDist)
                            {
                                this.m_isMoveDiect = 1;
                            }
                            else if(Mathf.Abs(touchPosition.y - this.m_touchPointBegin.y) > this.m_minMoveDist)
                            {
                                this.m_isMoveDiect = 2;
                            }

                            Debug.Log("Mathf.AbsX:" + Mathf.Abs(touchPosition.x - this.m_touchPointBegin.x).ToString() + " Mathf.AbsY:" + Mathf.Abs(touchPosition.y - this.m_touchPointBegin.y).ToString() + " m_isMoveDiect:" + m_isMoveDiect.ToString());

                            if (this.m_isMoveDiect > 0 && this.m_gridInnerInfo[this.m_touchGridIndexX][this.m_touchGridIndexY] != null)
                            {
                                if (this.m_isMoveDiect == 1)
                                {
                                    if(CanMove(this.m_isMoveDiect, touchPosition.x - this.m_touchPointBegin.x))
                                    {
                                        // The free position is the press-time cell centre plus the
                                        // finger offset, clamped to the first and last cell
                                        // centres while y stays at the pressed centre. Example:
                                        // bounds -1.5 to 1.5, start 1.0 and offset 0.8 give 1.8,
                                        // clamped to 1.5.
                                        float moveTo = this.m_touchGridPos.x + touchPosition.x - this.m_touchPointBegin.x;
                                        if (moveTo <= m_gridXRange.x)
                                        {
                                            moveTo = m_gridXRange.x;
                                        }
                                        else if (moveTo > m_gridXRange.y)
                                        {
                                            moveTo = m_gridXRange.y;
                                        }
                                        Vector3 movePos = this.m_gridInnerInfo[this.m_touchGridIndexX][this.m_touchGridIndexY].transform.localPosition;
                                        movePos.x = moveTo;
                                        movePos.y = this.m_touchGridPos.y;
                                        this.m_gridInnerInfo[this.m_touchGridIndexX][this.m_touchGridIndexY].transform.localPosition = movePos;

                                    }
                                    else
                                    {
                                        this.m_isMoveDiect = oldDirect;
                                    }
                                }
                                else if (this.m_isMoveDiect == 2)
                                {
                                    if(CanMove(this.m_isMoveDiect, touchPosition.y - this.m_touchPointBegin.y))
                                    {
                                        // Mirror of the x case: y follows the finger within the y
                                        // bounds and x stays at the pressed centre.
                                        float moveTo = this.m_touchGridPos.y + touchPosition.y - this.m_touchPointBegin.y;
                                        if (moveTo <= m_gridYRange.x)
                                        {
                                            moveTo = m_gridYRange.x;
                                        }
                                        else if (moveTo > m_gridYRange.y)
                                        {
                                            moveTo = m_gridYRange.y;
                                        }
                                        Vector3 movePos = this.m_gridInnerInfo[this.m_touchGridIndexX][this.m_touchGridIndexY].transform.localPosition;
                                        movePos.x = this.m_touchGridPos.x;
                                        movePos.y = moveTo;
                                        this.m_gridInnerInfo[this.m_touchGridIndexX][this.m_touchGridIndexY].transform.localPosition = movePos;

                                    }
                                    else
                                    {
                                        this.m_isMoveDiect = oldDirect;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // On release the tile snaps to the centre of the cell it visually covers. The grid
            // table is not changed here, since only BoardSlideGrid moves table entries.
            if(action == 3)
            {
                // After a successful slide m_isTouch is already false, so the slid tile is left to
                // MoveToGrid and only a tile still held by the finger is snapped.
                if (this.m_isTouch && this.m_touchGridIndexX >= 0 && this.m_touchGridIndexY >= 0)
                {
                    if (this.m_gridInnerInfo[this.m_touchGridIndexX][this.m_touchGridIndexY] != null)
                    {
                        Vector3 posTo;
                        // Off the board, CheckPointToBoard returns the position unchanged and the
                        // tile stays where it was dropped.
                        this.CheckPointToBoard(this.m_gridInnerInfo[this.m_touchGridIndexX][this.m_touchGridIndexY].transform.localPosition, out posTo);

                        this.m_gridInnerInfo[this.m_touchGridIndexX][this.m_touchGridIndexY].transform.localPosition = posTo;
                    }
                }

                // The hold is dropped on every release that gets here, even one ending off the
                // board.
                this.m_isTouch = false;
                this.m_touchGridIndexX = -1;
                this.m_touchGridIndexY = -1;
                              
            }
        }

        /// <summary>
        /// Gives the ball to one path cell per call, with the entry port reversed, then moves
        /// m_pathIndex on; once the index passes the end it declares the win. Example: a path of
        /// three cells takes four calls, the fourth calling WinGame, and an empty path wins on the
        /// first call. A cell that is off the board or empty neither advances nor wins, so later
        /// calls repeat the same check.
        /// </summary>
        public void RollBallAction(int fromPoart)
        {
            if (m_pipeMoveGridPath.Count > 0 && m_pathIndex < m_pipeMoveGridPath.Count)
            {
                if (m_pipeMoveGridPath[m_pathIndex].x >= 0 && m_pipeMoveGridPath[m_pathIndex].x < m_board.m_gridCnt.x
                    && m_pipeMoveGridPath[m_pathIndex].y >= 0 && m_pipeMoveGridPath[m_pathIndex].y < m_board.m_gridCnt.y
                    && m_gridInnerInfo[(int)m_pipeMoveGridPath[m_pathIndex].x][(int)m_pipeMoveGridPath[m_pathIndex].y] != null)
                {
                    //fromPoart 反转
                    //1-3
                    //3-1
                    //2-4
                    //4-2
                    if(fromPoart == 1)
                    {
                        fromPoart = 3;
                    }
                    else if(fromPoart == 3)
                    {
                        fromPoart = 1;
                    }
                    else if(fromPoart == 2)
                    {
                        fromPoart = 4;
                    }
                    else if(fromPoart == 4)
                    {
                        fromPoart = 2;
                    }

                    // Ports outside 1 to 4, such as the -1 CheckBoardState sends for the first
                    // cell, reach Rollball unchanged.
                    m_gridInnerInfo[(int)m_pipeMoveGridPath[m_pathIndex].x][(int)m_pipeMoveGridPath[m_pathIndex].y].Rollball(fromPoart, m_rollBallGrid);
                    m_pathIndex++;
                }
            }
            else if (m_pathIndex >= m_pipeMoveGridPath.Count)
            {
                Debug.Log("Check Pipe Move Win...");
                MapBoard.instanceMe().WinGame();
            }
        }

        /// <summary>
        /// The path is cleared before the trace so it holds only this check's cells; on a win
        /// MapBoard's gameState leaves eTranWaiteAnswer, which stops play input, and the ball
        /// starts with port -1.
        /// </summary>
        public void CheckBoardState()
        {
            m_pipeMoveGridPath.Clear();
            m_pathIndex = 0;

            if(MovePipeCheckBoardState())
            {
                MapBoard.instanceMe().gameState = GameTranLayerState.eTranGameWaitChange;
                RollBallAction(-1);
            }
        }

        /// <summary>
        /// Sets each listed hint tile active or inactive; with no hint tiles it only records the
        /// flag.
        /// </summary>
        public void ShowAnswer(bool show)
        {
            for (int i = 0; i < m_gridVector.Count; ++i)
            {
                if (show)
                {
                    this.m_gridVector[i].gameObject.SetActive(true);
                }
                else
                {
                    this.m_gridVector[i].gameObject.SetActive(false);
                }
            }

            this.m_isHintShow = show;
        }

        /// <summary>
        /// Hint tiles are shown on every call, but doHint and the coin refresh run at most once per
        /// ResetMe and only while play input is accepted.
        /// </summary>
        public void HintAnswer()
        {
            ShowAnswer(true);

            if (this.m_isOnHint)
            {
                return;
            }
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            this.m_isOnHint = true;

            {
                DataManager.GetInstance().doHint();
            }
            EventCenter.Broadcast((int)EventDefine.EventRefreshCoin);
        }

        /// <summary>
        /// Places the ball at a board-local position, playing its sound on request; nothing happens
        /// when no ball is registered.
        /// </summary>
        public void MoveBall(Vector3 pos,bool playsound)
        {
            if(m_rollBallGrid)
            {
                m_rollBallGrid.transform.localPosition = pos;
                if(playsound)
                {
                    m_rollBallGrid.PlayGridSound();
                }
            }
        }
        private RollBall GetRollBallTarget()
        {
            if(m_rollBallGrid != null)
            {
                return m_rollBallGrid;
            }
            return null;
        }

        /// <summary>
        /// Checks only the neighbour on the side the finger moved toward: it is blocked when that
        /// cell holds a tile, while a neighbour off the board or a zero offset leaves the move
        /// allowed and the range clamp limits the drag. Example: holding (2,1) with dist -0.3 on
        /// axis 1 tests cell (1,1).
        /// </summary>
        private bool CanMove(int direct, float dist)
        {
            bool bValid = true;
            if(direct == 1) //x
            {
                if (dist > 0)
                {
                    int moveToX = this.m_touchGridIndexX + 1;
                    int moveToY = this.m_touchGridIndexY;

                    if (moveToX < this.m_board.m_gridCnt.x)
                    {
                        bValid = (this.m_gridInnerInfo[moveToX][moveToY] == null);
                    }
                }
                else if (dist < 0)
                {
                    int moveToX = this.m_touchGridIndexX - 1;
                    int moveToY = this.m_touchGridIndexY;
                    if (moveToX >= 0)
                    {
                        bValid = (this.m_gridInnerInfo[moveToX][moveToY] == null);
                    }
                }
            }
            else if(direct == 2)    //y
            {
                if (dist > 0)
                {
                    int moveToX = this.m_touchGridIndexX;
                    int moveToY = this.m_touchGridIndexY + 1;
                    if (moveToY < this.m_board.m_gridCnt.y)
                    {
                        bValid = (this.m_gridInnerInfo[moveToX][moveToY] == null);
                    }
                }
                else if (dist < 0)
                {
                    int moveToX = this.m_touchGridIndexX;
                    int moveToY = this.m_touchGridIndexY - 1;
                    if (moveToY >= 0)
                    {
                        bValid = (this.m_gridInnerInfo[moveToX][moveToY] == null);
                    }
                }
            }
            
            return bValid;
        }

        /// <summary>
        /// Moves a tile one cell in the table and starts its motion with MoveToGrid; it returns
        /// false for a target off the board, an empty source or an occupied target, and clears
        /// m_isTouch only on success. The source cell is not bounds-checked, so callers pass the
        /// held cell.
        /// </summary>
        private bool BoardSlideGrid(int gridFromX, int gridFromY, int gridToX, int gridToY,int direct)
        {
            if (gridToX >= 0 && gridToX < this.m_board.m_gridCnt.x && gridToY >= 0 && gridToY < this.m_board.m_gridCnt.y)
            {
                if (this.m_gridInnerInfo[gridFromX][gridFromY] == null)
                {
                    return false;
                }

                if (this.m_gridInnerInfo[gridToX][gridToY] != null)
                {
                    return false;
                }

                Vector3 toPos;
                // The target cell's centre is where the tile heads.
                this.m_board.GridIndexToBoardPosition(gridToX, gridToY, out toPos);

                this.m_gridInnerInfo[gridFromX][gridFromY].MoveToGrid(toPos, direct);
                // The table changes at once, before the motion ends, so CanMove and the next press
                // already see the tile in its new cell.
                this.m_gridInnerInfo[gridToX][gridToY] = this.m_gridInnerInfo[gridFromX][gridFromY];
                this.m_gridInnerInfo[gridFromX][gridFromY] = null;

                this.m_isTouch = false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the cell a position falls in, counting from the lower-left corner at minus half
        /// the board size, and returns that cell's centre with z kept. Example: gridSize 1 and
        /// gridCnt 4 put the corner at -2, so x -0.2 gives 1.8, cell 1 and centre -0.5. Outside the
        /// board it returns false and the position unchanged.
        /// </summary>
        private bool CheckPointToBoard(Vector3 fromPos, out Vector3 toPos)
        {
            Vector2 boardPosLB;
            boardPosLB.x = -this.m_board.m_gridSize.x * this.m_board.m_gridCnt.x * 0.5f;
            boardPosLB.y = -this.m_board.m_gridSize.y * this.m_board.m_gridCnt.y * 0.5f;

            float xPos = (fromPos.x - boardPosLB.x) / this.m_board.m_gridSize.x;
            float yPos = (fromPos.y - boardPosLB.y) / this.m_board.m_gridSize.y;

            toPos = fromPos;

            if (xPos >= 0 && xPos < this.m_board.m_gridCnt.x && yPos >= 0 && yPos < this.m_board.m_gridCnt.y)
            {
                int gridX = Mathf.FloorToInt(xPos);
                int gridY = Mathf.FloorToInt(yPos);

                toPos.x = boardPosLB.x + (gridX * this.m_board.m_gridSize.x) + this.m_board.m_gridSize.x * 0.5f;
                toPos.y = boardPosLB.y + (gridY * this.m_board.m_gridSize.y) + this.m_board.m_gridSize.y * 0.5f;
                toPos.z = fromPos.z;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Recursive trace of one route: it records the cell, asks the tile where entry port
        /// fromPort leads, then follows each out port into the neighbouring tile, entering through
        /// the opposite port. Broken links are reported through m_exitNoConnect and a stop at a
        /// PMEnd tile through m_exitEnd, so the return value alone does not decide a header.
        /// looplength grows with each recursive call and a call past 300 returns false at once.
        /// </summary>
        private bool CheckGridPath(int widthIndex, int heightIndex, int fromPort,int looplength)
        {
            if(looplength > 300)
            {
                return false;
            }

            int outPort;
            bool res = this.m_gridInnerInfo[widthIndex][heightIndex].GetConnectInfo(fromPort, out outPort);
            Debug.Log("pipe_checkGridPath [" + widthIndex.ToString() + "," + heightIndex.ToString() + "] inport:" + fromPort.ToString() + " outport:" + outPort.ToString() + " success state:" + res.ToString());
            // The cell is recorded before the success check, so a failing tile still lands in the
            // path and a tile entered twice is listed twice.
            m_pipeMoveGridPath.Add(new Vector2(widthIndex, heightIndex));
            if (!res)
            {
                // A tile that rejects the entry port fails the whole header.
                m_exitNoConnect = true;
                return false;
            }

            // When CheckInfo(2, fromPort) is true this branch ends with true without touching the
            // tile further.
            if (this.m_gridInnerInfo[widthIndex][heightIndex].CheckInfo(2, fromPort))
            {
                return true;
            }

            this.m_gridInnerInfo[widthIndex][heightIndex].CheckInfo(3, fromPort);
            // The header stamp is what MovePipeCheckBoardState later matches to highlight this
            // header's route.
            this.m_gridInnerInfo[widthIndex][heightIndex].m_curTmpHeader = this.m_tmpCurCheckHeader;

            bool bEnd = true;


            // An out port of 0 means the route stops here. It is an exit only when the tile is of
            // the PMEnd type; any other stop returns true but leaves m_exitEnd false, so the
            // header still fails.
            if (outPort == 0)
            {
                if(this.m_gridInnerInfo[widthIndex][heightIndex].m_gridType == GridType10211.PMEnd)
                {
                    m_exitEnd = true;
                    return true;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                int eachPortLength = 0;
                // outPort packs up to three ports as decimal digits, read from the highest place
                // down. Example: 24 starts at place 10, yields port 2 with 4 left, then port 4 at
                // place 1.
                if(outPort > 99)
                {
                    eachPortLength = 100;
                }
                else if(outPort > 9)
                {
                    eachPortLength = 10;
                }
                else if(outPort > 0)
                {
                    eachPortLength = 1;
                }
                
                while (eachPortLength > 0)
                {
                    int connectDirect = Mathf.FloorToInt(outPort / eachPortLength);
                    outPort = outPort % eachPortLength;

                    // Each digit passes through the tile's CheckPort before use, and a result of 0
                    // is not followed.
                    connectDirect = this.m_gridInnerInfo[widthIndex][heightIndex].CheckPort(connectDirect);

                    eachPortLength = Mathf.FloorToInt(eachPortLength / 10);

                    if (!this.m_gridInnerInfo[widthIndex][heightIndex].CheckInfo(2, connectDirect) && connectDirect != 0)
                    {
                        this.m_gridInnerInfo[widthIndex][heightIndex].CheckInfo(3, connectDirect);

                        int nextGridWidth = 0;
                        int nextGridHeight = 0;

                        // Port 1 leads to y-1, 2 to x-1, 3 to y+1 and 4 to x+1, and the neighbour
                        // is entered through the opposite port, e.g. leaving by 4 enters the next
                        // tile by 2.
                        if (connectDirect == 1) //向上查找
                        {
                            nextGridWidth = widthIndex;
                            nextGridHeight = heightIndex - 1;
                            connectDirect = 3;  //neet path inport is 3
                            // A port pointing off the board fails the header and moves on to the
                            // next digit, leaving bEnd as it was.
                            if (nextGridHeight < 0)
                            {
                                Debug.Log("out of board [" + nextGridWidth.ToString() + "," + nextGridHeight.ToString() + "]!");

                                //outPort != 0 not find
                                this.m_exitNoConnect = true;
                                continue;
                            }
                        }
                        else if (connectDirect == 2) //向左查找
                        {
                            nextGridWidth = widthIndex - 1;
                            nextGridHeight = heightIndex;
                            connectDirect = 4;  //neet path inport is 4
                            if (nextGridWidth < 0)
                            {
                                Debug.Log("out of board [" + nextGridWidth.ToString() + "," + nextGridHeight.ToString() + "]!");

                                //outPort != 0 not find
                                this.m_exitNoConnect = true;
                                continue;
                            }
                        }
                        else if (connectDirect == 3) //向下查找
                        {
                            nextGridWidth = widthIndex;
                            nextGridHeight = heightIndex + 1;
                            connectDirect = 1;  //neet path inport is 1
                            if (nextGridHeight >= this.m_board.m_gridCnt.y)
                            {
                                Debug.Log("out of board [" + nextGridWidth.ToString() + "," + nextGridHeight.ToString() + "]!");

                                //outPort != 0 not find
                                this.m_exitNoConnect = true;
                                continue;
                            }
                        }
                        else if (connectDirect == 4) //向右查找
                        {
                            nextGridWidth = widthIndex + 1;
                            nextGridHeight = heightIndex;
                            connectDirect = 2;  //neet path inport is 2
                            if (nextGridWidth >= this.m_board.m_gridCnt.x)
                            {
                                Debug.Log("out of board [" + nextGridWidth.ToString() + "," + nextGridHeight.ToString() + "]!");

                                //outPort != 0 not find
                                this.m_exitNoConnect = true;
                                continue;
                            }
                        }

                        // bEnd keeps only the latest followed port's result, so the header's
                        // verdict rests on the two flags set along the way.
                        if (this.m_gridInnerInfo[nextGridWidth][nextGridHeight] != null)
                        {
                            bEnd = this.CheckGridPath(nextGridWidth, nextGridHeight, connectDirect,++looplength);
                        }
                        else
                        {
                            this.m_exitNoConnect = true;
                            Debug.Log("Next Grid[" + nextGridWidth.ToString() + "," + nextGridHeight.ToString() + "] Not Exit Grid Target!");

                            //outPort != 0 not find
                            bEnd = false;
                        }
                    }
                }
            }
            
            return bEnd;
        }

        /// <summary>
        /// Traces every start tile's route and reports a win only when each traced header reached a
        /// PMEnd with no broken link. Headers whose cell is empty or whose CheckInfo(6,0) is true
        /// are skipped and do not count against the win, so a board with no headers returns true.
        /// </summary>
        private bool MovePipeCheckBoardState()
        {
            if (m_findAnswer)
            {
                return false;
            }

            bool headerPassed = false;
            bool bResultWin = true;

            //clear 1 check flag
            for (int i = 0; i < this.m_board.m_gridCnt.x; ++i)
            {
                for (int j = 0; j < this.m_board.m_gridCnt.y; ++j)
                {
                    if(this.m_gridInnerInfo[i][j] != null)
                    {
                        this.m_gridInnerInfo[i][j].CheckInfo(1,0);
                        this.m_gridInnerInfo[i][j].m_curTmpHeader = -1;
                        this.m_gridInnerInfo[i][j].Highlight(false);
                    }
                }
            }

            for (int movePath = 0; movePath < this.m_gridHeader.Count; ++movePath)
            {
                // Header keys pack x*10+y, so the quotient is the x index; e.g. key 34 gives
                // widthIndex 3 (x) and heightIndex 4 (y).
                int widthIndex = Mathf.FloorToInt(this.m_gridHeader[movePath] / 10f);
                int heightIndex = this.m_gridHeader[movePath] % 10;

                if (this.m_gridInnerInfo[widthIndex][heightIndex] == null)
                {
                    continue;
                }

                if(!this.m_gridInnerInfo[widthIndex][heightIndex].CheckInfo(6,0))
                {
                    headerPassed = true;

                    int fromPort = -1;
                    
                    int p_length = 0;

                    // The exit flags describe a single header, so they are cleared before each
                    // trace.
                    m_exitEnd = false;
                    m_exitNoConnect = false;

                    m_tmpCurCheckHeader = this.m_gridHeader[movePath];
                    Debug.Log("XXXXXX  check path from header[" + widthIndex.ToString() + "," + heightIndex.ToString() + "]");
                    m_touchTmpHeader = this.m_gridInnerInfo[widthIndex][heightIndex];
                    // The returned value is overridden by the two flags below, so only a route
                    // that reached PMEnd and broke nowhere passes.
                    headerPassed = this.CheckGridPath(widthIndex, heightIndex, fromPort, p_length);
                    if (!m_exitEnd)
                    {
                        Debug.Log("check path m_exitEnd == false");
                        headerPassed = false;
                    }
                    if (m_exitNoConnect)
                    {
                        Debug.Log("check path m_exitNoConnect == true");
                        headerPassed = false;
                    }

                    // A passing route is highlighted by finding the tiles stamped with this
                    // header's key.
                    if(!m_exitNoConnect && m_exitEnd)
                    {
                        for (int i = 0; i < this.m_board.m_gridCnt.x; ++i)
                        {
                            for (int j = 0; j < this.m_board.m_gridCnt.y; ++j)
                            {
                                if (this.m_gridInnerInfo[i][j] != null)
                                {
                                    if (this.m_gridInnerInfo[i][j].m_curTmpHeader == this.m_tmpCurCheckHeader)
                                    {
                                        this.m_gridInnerInfo[i][j].Highlight(true);
                                    }
                                }
                            }
                        }
                    }
                    

                    // One failing header loses the check, but the loop goes on so every passing
                    // route still gets its highlight.
                    if (!headerPassed)
                    {
                        bResultWin = false;
                    }
                }
            }
            
            if (bResultWin)
            {
                Debug.Log("Check Pipe Win...");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Instantiates the prefab for typeId under this board and places it at the centre of the
        /// given cell: pipe ids from PMSight to PSBend also take the rotation, hint ids from
        /// AnswerSight to AnswerHeader take the rotation and z -3, and RollBall takes z -4. The
        /// range tests rely on the numeric order of GridType10211. With doConnect false the object
        /// is registered only by the next ResetMe.
        /// </summary>
        public void CreateMovePipe(int typeId,int gridIndexX,int gridIndexY,int rotateFactor,bool doConnect)
        {
            GameObject gridPrefab;
            // No prefab for the id means nothing is created.
            MapBoard.instanceMe().GetGridPrefabe(typeId, out gridPrefab);
            if(gridPrefab)
            {
                GameObject GridShow = UnityEngine.Object.Instantiate(gridPrefab);
                // SetParent with false keeps the prefab's local values, so the positions set below
                // are in this board's space.
                GridShow.transform.SetParent(base.transform, false);

                if (typeId >= (int)GridType10211.PMSight && typeId <= (int)GridType10211.PSBend)
                {
                    MovePipe mp = GridShow.GetComponent<MovePipe>();
                    if (mp)
                    {
                        // The rotation is stored as the original as well as applied, and the pipe
                        // is placed only when a MovePipe is present.
                        mp.m_orignRotateFactor = rotateFactor;
                        mp.ChangeRotateState(rotateFactor);

                        Vector3 pos;
                        this.m_board.GridIndexToBoardPosition(gridIndexX, gridIndexY, out pos);

                        GridShow.GetComponent<GridInfo>().SetGridPos(pos);
                    }
                }
                if (typeId >= (int)GridType10211.AnswerSight && typeId <= (int)GridType10211.AnswerHeader)
                {
                    MovePipeAnswer mpa = GridShow.GetComponent<MovePipeAnswer>();
                    if(mpa)
                    {
                        mpa.ChangeRotateState(rotateFactor);

                        Vector3 pos;
                        this.m_board.GridIndexToBoardPosition(gridIndexX, gridIndexY, out pos);
                        Vector3 tmp = pos;
                        tmp.z = -3.0f;
                        GridShow.GetComponent<GridInfo>().SetGridPos(tmp);
                    }
                }

                if (typeId == (int)GridType10211.RollBall)
                {
                    Vector3 pos;
                    this.m_board.GridIndexToBoardPosition(gridIndexX, gridIndexY, out pos);
                    Vector3 tmp = pos;
                    tmp.z = -4.0f;
                    GridShow.GetComponent<GridInfo>().SetGridPos(tmp);
                }

                if (doConnect)
                {
                    // Default arguments add a start tile to the headers and take its current
                    // position, not the original.
                    this.DoConnectGridToBoard(GridShow.transform);
                }
            }
        }
        #endregion

        #region EDIT
        /// <summary>
        /// Picks the object under the press for a possible edit drag and remembers the pressed
        /// cell; each press first clears the last pick and the moved flag.
        /// </summary>
        public void PressedEdite(PointerActionInfo pointerActionInfo)
        {
            if (EditItem.Editinstance() == null)
            {
                return;
            }
            if(!EditItem.Editinstance().IsEditeModel())
            {
                return;
            }

            Vector2 touchPosition;
            Vector3 boardPos;
            int index_x;
            int index_y;
            Vector2 gridPos;
            bool isTouchBoard = this.m_board.TouchBoard(pointerActionInfo, out touchPosition, out boardPos, out index_x, out index_y, out gridPos);

            Debug.Log("PipeBoard PressedEdite [" + index_x.ToString() + "," + index_y.ToString() + "]......res:" + isTouchBoard.ToString());

            touchPosition.x -= this.transform.localPosition.x;
            touchPosition.y -= this.transform.localPosition.y;

            this.m_editeSelectGrid = null;
            m_isEditMove = false;

            if (isTouchBoard)
            {
                // SelectGrid hit-tests at the board-local point; the cell from TouchBoard is kept
                // as the place to clear on a move and to return to on a cancel.
                this.m_board.SelectGrid(touchPosition, out m_editeSelectGrid);
                if (this.m_editeSelectGrid != null)
                {
                    m_selectGridOrignIndex.x = index_x;
                    m_selectGridOrignIndex.y = index_y;
                }
            }
        }

        /// <summary>
        /// Moves the picked object with the finger at a depth set by kind: -3 for hint tiles, -4
        /// for the ball and -1 for anything else such as pipes, the ball test coming last.
        /// </summary>
        public void DraggedEdite(PointerActionInfo pointerActionInfo)
        {
            if (EditItem.Editinstance() == null)
            {
                return;
            }
            if (!EditItem.Editinstance().IsEditeModel())
            {
                return;
            }

            Vector2 touchPosition;
            Vector3 boardPos;
            int index_x;
            int index_y;
            Vector2 gridPos;
            bool isTouchBoard = this.m_board.TouchBoard(pointerActionInfo, out touchPosition, out boardPos, out index_x, out index_y, out gridPos);

            Debug.Log("PipeBoard DraggedEdite [" + index_x.ToString() + "," + index_y.ToString() + "]......res:" + isTouchBoard.ToString());

            touchPosition.x -= this.transform.localPosition.x;
            touchPosition.y -= this.transform.localPosition.y;

            if (isTouchBoard)
            {
                if(this.m_editeSelectGrid)
                {
                    Vector3 targetPos = touchPosition;
                    targetPos.z = -1.0f;
                    if(this.m_editeSelectGrid.GetComponent<MovePipeAnswer>())
                    {
                        targetPos.z = -3.0f;
                    }
                    if (this.m_editeSelectGrid.GetComponent<RollBall>())
                    {
                        targetPos.z = -4.0f;
                    }
                    this.m_editeSelectGrid.transform.localPosition = targetPos;
                    // Any drag step over the board, however short, turns the release into a move
                    // rather than a click.
                    m_isEditMove = true;
                }
            }
        }

        /// <summary>
        /// Ends an edit gesture: over the board it commits a move or applies the chosen tool to a
        /// click; off the board a dragged object goes back to the pressed cell.
        /// </summary>
        public void ReleasedEdite(PointerActionInfo pointerActionInfo)
        {
            if (EditItem.Editinstance() == null)
            {
                return;
            }
            if (!EditItem.Editinstance().IsEditeModel())
            {
                return;
            }

            Vector2 touchPosition;
            Vector3 boardPos;
            int index_x;
            int index_y;
            Vector2 gridPos;
            bool isTouchBoard = this.m_board.TouchBoard(pointerActionInfo, out touchPosition, out boardPos, out index_x, out index_y, out gridPos);

            touchPosition.x -= this.transform.localPosition.x;
            touchPosition.y -= this.transform.localPosition.y;

            Debug.Log("PipeBoard ReleasedEdite [" + index_x.ToString() + "," + index_y.ToString() + "]......res:" + isTouchBoard.ToString());

            if (isTouchBoard)
            {
                // A dragged tile leaves its old cell, start entry and hint entry, and is
                // registered again at its new spot. A plain click either deletes (id 114 or right
                // mouse), rotates a pipe (12), rotates a hint tile (13), or creates the chosen
                // prefab.
                if(m_isEditMove)
                {
                    MovePipe oldPipe = m_gridInnerInfo[(int)m_selectGridOrignIndex.x][(int)m_selectGridOrignIndex.y];
                    // The old cell's table and header entries are dropped only if they belong to
                    // the dragged object, so dragging a ball or hint tile across a pipe leaves
                    // that pipe's entries alone.
                    if (oldPipe != null && oldPipe.gameObject == this.m_editeSelectGrid)
                    {
                        m_gridInnerInfo[(int)m_selectGridOrignIndex.x][(int)m_selectGridOrignIndex.y] = null;
                        // Remove drops one matching key, e.g. old cell (2,5) removes 25.
                        m_gridHeader.Remove((int)(m_selectGridOrignIndex.x * 10 + m_selectGridOrignIndex.y));
                    }
                    if (this.m_editeSelectGrid.GetComponent<MovePipeAnswer>())
                    {
                        m_gridVector.Remove(this.m_editeSelectGrid.GetComponent<MovePipeAnswer>());
                    }
                    // Registration takes the dragged position, because useOrign defaults to false,
                    // and adds a start tile back to the headers.
                    DoConnectGridToBoard(this.m_editeSelectGrid.transform, true);
                }
                else
                {
                    bool bDeleteState = false;
                    // A right click (button id 1) deletes whatever tool is chosen; the cast
                    // expects the pointer info to be a MouseButtonInfo whenever a mouse is
                    // present.
                    if (Input.mousePresent)
                    {
                        if(pointerActionInfo == null)
                        {
                            Debug.LogError("PipeBoard pointerActionInfo is Null...");
                        }
                        if(((MouseButtonInfo)pointerActionInfo).mouseButtonId == 1)
                        {
                            bDeleteState = true;
                        }
                    }

                    GameObject clickObj;
                    this.m_board.SelectGrid(touchPosition,out clickObj);
                    // A destroyed tile's table, header and hint entries stay until
                    // ConnectAllChildPipeToMe rebuilds them from the children.
                    if (EditItem.Editinstance().PrefabeId == 114 || bDeleteState)
                    {
                        if(clickObj != null)
                        {
                            UnityEngine.Object.Destroy(clickObj);
                        }                    
                    }
                    else if(EditItem.Editinstance().PrefabeId == 12)
                    {
                        if (clickObj != null && clickObj.GetComponent<MovePipe>())
                        {
                            clickObj.GetComponent<MovePipe>().EditorRotatePipe();
                        }
                    }
                    else if (EditItem.Editinstance().PrefabeId == 13)
                    {
                        // Hint tiles are picked with SelectGridAnswer, which matches only children
                        // with a MovePipeAnswer, so a pipe on the same cell does not hide them.
                        SelectGridAnswer(touchPosition, out clickObj);
                        if (clickObj != null && clickObj.GetComponent<MovePipeAnswer>())
                        {
                            clickObj.GetComponent<MovePipeAnswer>().EditorRotatePipe();
                        }
                    }
                    else
                    {
                        // Any other id creates that prefab at the released cell with rotation 1,
                        // registered at once.
                        CreateMovePipe(EditItem.Editinstance().PrefabeId, index_x, index_y, 1, true);
                    }
                }
            }
            else
            {
                // A drag released off the board is cancelled by moving the object back to the
                // pressed cell's centre; its registration was never removed, so nothing else needs
                // restoring.
                if(m_isEditMove)
                {
                    Vector3 posBack;
                    this.m_board.GridIndexToBoardPosition((int)m_selectGridOrignIndex.x, (int)m_selectGridOrignIndex.y, out posBack);
                    this.m_editeSelectGrid.transform.localPosition = posBack;
                }

                // Only this branch clears the pick; after an on-board release it stays set until
                // the next press clears it.
                this.m_editeSelectGrid = null;
            }
        }
        /// <summary>
        /// Returns the first child in sibling order whose GridInfo reports a hit at the point and
        /// which has a MovePipeAnswer, or null when none does.
        /// </summary>
        public void SelectGridAnswer(Vector3 touchPosition, out GameObject selectedGrid)
        {
            selectedGrid = null;
            for (int i = 0; i < base.transform.childCount; ++i)
            {
                GridInfo gridInfo = base.transform.GetChild(i).GetComponent<GridInfo>();
                if (gridInfo && gridInfo.IsTouch(touchPosition) && gridInfo.GetComponent<MovePipeAnswer>())
                {
                    selectedGrid = gridInfo.gameObject;
                    break;
                }
            }
        }
        #endregion

        #region SAVE_LOAD
        /// <summary>
        /// Appends one record per child: the short map id for its type from Map10211's table, then
        /// x and y through GetPosToStr, then the rotation as decimal text. A child with none of the
        /// three components is saved as NoType with rotation 1, a type missing from the table adds
        /// no id text since concatenating a null string adds nothing, and a child without GridInfo
        /// adds no position.
        /// </summary>
        public void GetMapInfo(out  string mapInfo)
        {
            string retMapInfo = "";
            string fieldInfo = "";
            for (int i = 0; i < base.transform.childCount; ++i)
            {
                GridType10211 gridType = GridType10211.NoType;
                int rotateFactor = 1;

                Transform grid = base.transform.GetChild(i);
                if(grid.GetComponent<MovePipe>())
                {
                    gridType = grid.GetComponent<MovePipe>().m_gridType;
                    // The saved rotation is m_tmpRotateFactor, not the m_orignRotateFactor set at
                    // creation.
                    rotateFactor = grid.GetComponent<MovePipe>().m_tmpRotateFactor;
                }
                if(grid.GetComponent<MovePipeAnswer>())
                {
                    gridType = grid.GetComponent<MovePipeAnswer>().m_gridType;
                    rotateFactor = grid.GetComponent<MovePipeAnswer>().m_tmpRotateFactor;
                }
                // The ball test comes last, so its type wins over the others and its rotation is
                // always saved as 1.
                if (grid.GetComponent<RollBall>())
                {
                    gridType = grid.GetComponent<RollBall>().m_gridType;
                    rotateFactor = 1;
                }

                string simpleMapID;
                Map10211.Mapinstance().m_typeToSimpleMapId.TryGetValue(gridType, out simpleMapID);
                retMapInfo += simpleMapID;

                GridInfo info = grid.GetComponent<GridInfo>();
                if (info)
                {
                    MapManager.GetInstance().GetPosToStr((int)info.gridIndex.x, out fieldInfo);
                    retMapInfo += fieldInfo;
                    MapManager.GetInstance().GetPosToStr((int)info.gridIndex.y, out fieldInfo);
                    retMapInfo += fieldInfo;
                }
                fieldInfo = "";
                // fieldInfo is emptied first so the rotation is appended alone rather than after
                // the y text.
                fieldInfo += rotateFactor.ToString();
                retMapInfo += fieldInfo;
            }
            mapInfo = retMapInfo;
        }
        #endregion
    }
}
