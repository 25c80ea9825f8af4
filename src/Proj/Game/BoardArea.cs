/*
 * Lets an editor mode draw, move, recolor and hide polygon areas on a Board grid by touch, and
 * exports those areas as strings. Awake sizes a per-cell cache of path dots from the board's grid
 * count. Start hooks the input callbacks, and the edit callbacks forward pointer down, move and up
 * to one dispatcher, but only while the editor is in edit mode. The dispatcher turns the touch
 * into a point and a grid cell, then acts by the selected prefab id and the area mode: it drags
 * area points, drags a whole area, builds a path of tapped cells, or hides or recolors an area.
 * Closing a path makes a GridPolygon from a pooled or new object, and GetMapInfo and GetAnswerInfo
 * walk every area's points.
 */
using Game.Base;
using Game.Proj.Manager;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Proj.Game
{
    [RequireComponent(typeof(Board))]
    public class BoardArea : MonoBehaviour
    {
        /// <summary>
        /// Selects which edit tools act. With LineMask_none, each of prefab ids 101, 102 and 103
        /// runs one tool. With BoardMaskArea, all three are tried in order, and the first one that
        /// handles the touch stops the later ones.
        /// </summary>
        public BoardTypeArea m_boardTypeArea = BoardTypeArea.LineMask_none;
        [HideInInspector]
        public int m_colorIndex = 1;

        //areaPipe 
        protected GameObject m_prefabeDot;
        protected GameObject m_prefabeLineDot;
        protected GameObject m_prefabeLine;
        public GameObject m_boardGame;
        public GameObject m_prefabeGridPolygon;
        /// <summary>
        /// All areas the touch tools search and the exports walk. The selection searches go in list
        /// order and stop at the first hit, so earlier entries win where areas overlap.
        /// </summary>
        protected List<GridPolygon> m_gridVector = null;
        /// <summary>
        /// Area held by the whole-area drag between press and release. It is cleared on release,
        /// even when the release lands off the board.
        /// </summary>
        protected GridPolygon m_rollBallGrid = null;
        /// <summary>
        /// Offset point of the last press that hit the board. Drags move by the distance from it.
        /// </summary>
        protected Vector2 m_touchPointBegin;

        //areaLinePipe 
        protected List<Vector2> m_pipeMoveGridPath;
        /// <summary>
        /// Pool of line objects between path points. Inactive lines are reused before new ones are
        /// instantiated, and all of them are hidden when the path is cleared.
        /// </summary>
        protected List<GameObject> m_lineAreaLines = null;
        /// <summary>
        /// Path dots cached per cell and indexed [x][y]. A cell's dot is instantiated once and
        /// after that only shown or hidden.
        /// </summary>
        protected List<List<GameObject>> m_lineSpritesRow = null;


        /// <summary>
        /// Areas created with isAnswer set by lineArea_createArea.
        /// </summary>
        protected List<GridPolygon> m_gridVecInfo;
        protected Dictionary<int, int> m_areaPushInfo;
        protected bool m_isOnHint;
        protected int m_pathIndex;

        protected Board m_board;
        /// <summary>
        /// Set by Start so that OnEnable, which runs before Start on first activation, does not
        /// subscribe the handlers a second time.
        /// </summary>
        private bool m_isStarted = false;
        /// <summary>
        /// Fills the dot cache with gridCnt.x lists of gridCnt.y nulls, so every in-range cell has
        /// a slot before any touch arrives; a 3 by 2 board gets three lists of two nulls. Lists
        /// that are already assigned are kept.
        /// </summary>
        protected virtual void Awake() {
            if (m_board == null) {
                m_board = GetComponent<Board>();
            }
            if (m_gridVector == null) {
                m_gridVector = new List<GridPolygon>();
            }
            if (m_lineAreaLines == null) {
                m_lineAreaLines = new List<GameObject>();
            }
            if (m_pipeMoveGridPath == null) {
                m_pipeMoveGridPath = new List<Vector2>();
            }
            if (m_gridVecInfo == null) {
                m_gridVecInfo = new List<GridPolygon>();
            }
            if (m_areaPushInfo == null) {
                m_areaPushInfo = new Dictionary<int, int>();
            }
            if (m_lineSpritesRow == null) {
                m_lineSpritesRow = new List<List<GameObject>>();
            }
            for (int i = 0; i < m_board.m_gridCnt.x; i++) {
                List<GameObject> showSprites = new List<GameObject>();
                for (int j = 0; j < m_board.m_gridCnt.y; j++)
                    showSprites.Add(null);
                m_lineSpritesRow.Add(showSprites);
            }
        }
        // Start adds the handlers the first time. This adds them back when the board is enabled
        // again after OnDisable removed them.
        protected void OnEnable() {
            if (m_isStarted) {
                AddTouch();
            }
        }
        /// <summary>
        /// Besides removing this board's handlers, this also disables the shared InputController
        /// itself.
        /// </summary>
        protected void OnDisable() {
            RemoveTouch();
        }
        /// <summary>
        /// Subscribes input first, then lets subclasses build their mask dots and reset. Both hooks
        /// are empty here.
        /// </summary>
        protected virtual void Start() {
            m_isStarted = true;
            AddTouch();
            lineArea_creatMaskDot();
            ResetMe();
        }
        public virtual void ResetMe() {
 
        }
        protected virtual void DoConnectGridToBoard(GridPolygon gridPolygon) { }
        /// <summary>
        /// Turns the shared InputController on if it is off, then subscribes the play handlers. The
        /// edit handlers are subscribed only when an EditItem exists at this moment.
        /// </summary>
        protected virtual void AddTouch() {
            if (!InputController.instance.isActiveAndEnabled) {
                InputController.instance.enabled = true;
            }
            InputController.instance.pressed += Pressed;
            InputController.instance.dragged += Dragged;
            InputController.instance.released += Released;
            if (EditItem.Editinstance() != null) {
                InputController.instance.pressed += PressedEdite;
                InputController.instance.dragged += DraggedEdite;
                InputController.instance.released += ReleasedEdite;
            }
        }
        /// <summary>
        /// Uses the same EditItem check as AddTouch. Removing a handler that was never added leaves
        /// the event unchanged.
        /// </summary>
        protected virtual void RemoveTouch() {
            InputController.instance.pressed -= Pressed;
            InputController.instance.dragged -= Dragged;
            InputController.instance.released -= Released;
            if (EditItem.Editinstance() != null) {
                InputController.instance.pressed -= PressedEdite;
                InputController.instance.dragged -= DraggedEdite;
                InputController.instance.released -= ReleasedEdite;
            }
            InputController.instance.enabled = false;
        }
        public virtual void Pressed(PointerActionInfo pointerActionInfo) {
        }
        public virtual void Dragged(PointerActionInfo pointerActionInfo) {
        }
        public virtual void Released(PointerActionInfo pointerActionInfo) {
        }
        /// <summary>
        /// Each edit handler does nothing unless an EditItem exists and is in edit mode; otherwise
        /// it passes its pointer phase to the dispatcher.
        /// </summary>
        public void PressedEdite(PointerActionInfo pointerActionInfo) {
            if (EditItem.Editinstance() == null) return;
            if (!EditItem.Editinstance().IsEditeModel()) return;
            lineArea_boardTouchActionArea(PointerState.Down, pointerActionInfo);
        }
        public void DraggedEdite(PointerActionInfo pointerActionInfo) {
            if (EditItem.Editinstance() == null) return;
            if (!EditItem.Editinstance().IsEditeModel()) return;
            lineArea_boardTouchActionArea(PointerState.Move, pointerActionInfo);
        }
        public void ReleasedEdite(PointerActionInfo pointerActionInfo) {
            if (EditItem.Editinstance() == null) return;
            if (!EditItem.Editinstance().IsEditeModel()) return;
            lineArea_boardTouchActionArea(PointerState.Up, pointerActionInfo);
        }

       protected virtual void lineArea_creatMaskDot() {
        }
        /// <summary>
        /// Handles one pointer phase for the tool chosen by EditItem.PrefabeId. Ids 114 and 106
        /// hide or recolor the first area under a release. Ids 101 to 103 drag area points, drag
        /// whole areas or build a path of cells. Board.TouchBoard reports whether the touch hit the
        /// board and supplies the point and the cell.
        /// </summary>
        public void lineArea_boardTouchActionArea(int action, PointerActionInfo pointerActionInfo) {
            Vector2 touchPoint;
            int gridX;
            int gridY;
            Vector3 boardPosition;
            Vector2 gridPoint;
            bool res = m_board.TouchBoard(pointerActionInfo, out touchPoint
                , out boardPosition, out gridX, out gridY, out gridPoint);
            Debug.Log("BoardCengdie Edite Action:" + action.ToString() + " [" + gridX.ToString() + "," + gridY.ToString() + "]......res:" + res.ToString());
            // Shifts the touch point by this object's local x and y before any area test, so hit
            // tests and drag offsets all use the shifted point.
            touchPoint.x -= this.transform.localPosition.x;
            touchPoint.y -= this.transform.localPosition.y;

            // On a miss nothing happens, and m_touchPointBegin is not updated, so a later drag
            // uses the last valid press. A release off the board still lets go of the held area.
            if (!res) {
                if (action == PointerState.Up) m_rollBallGrid = null;
                return;
            }

            // Recorded only on a press, so the drag offset is zero on the press itself and later
            // moves are measured from it.
            if (action == PointerState.Down) {
                m_touchPointBegin = touchPoint;
            }
            int prefabeId = EditItem.Editinstance().PrefabeId;
            // On release, the first area whose SelectArea accepts the point is hidden, and later
            // overlapping areas are left alone.
            if (prefabeId == 114) {
                if (action == PointerState.Up) {
                    for (int i = 0; i < m_gridVector.Count; i++) {
                        if (m_gridVector[i].SelectArea(touchPoint)) {
                            m_gridVector[i].HideArea();
                            break;
                        }
                    }
                }
            } else if (prefabeId >= 101 && prefabeId <= 103) {
                //1.test move point
                bool isMoveSelect = false;
                // Because && binds tighter than ||, this runs for id 103 in LineMask_none mode, or
                // for any id from 101 to 103 in BoardMaskArea mode. Every visible area gets
                // AreaPointChange with no break, and any true result blocks the later tools.
                if (m_boardTypeArea == BoardTypeArea.LineMask_none && prefabeId == 103
                    || m_boardTypeArea == BoardTypeArea.BoardMaskArea) {
                    for (int i = 0; i < m_gridVector.Count; i++) {
                        if (m_gridVector[i].m_isShowLine && m_gridVector[i].AreaPointChange(action, touchPoint)) {
                            isMoveSelect = true;
                        }
                    }
                }
                //2.test roll ball
                if (m_boardTypeArea == BoardTypeArea.LineMask_none && prefabeId == 102
                    || m_boardTypeArea == BoardTypeArea.BoardMaskArea && !isMoveSelect) {
                    if (action == PointerState.Down) {
                        Debug.Log("boardTouchActionArea action == 1 :" + m_gridVector.Count.ToString());
                        for (int i = 0; i < m_gridVector.Count; i++) {
                            if (m_gridVector[i].m_isShowLine && m_gridVector[i].SelectArea(touchPoint)) {
                                m_rollBallGrid = m_gridVector[i];
                                m_rollBallGrid.AreaChangePos(touchPoint - m_touchPointBegin, action, true);
                                Debug.Log("boardTouchActionArea action == 1 select:" + i.ToString());
                                isMoveSelect = true;
                                break;
                            }
                        }
                    } else if (action == PointerState.Move) {
                        Debug.Log("boardTouchActionArea action == 2......" + (m_rollBallGrid != null ? m_rollBallGrid.ToString() : ""));
                        if (m_rollBallGrid != null) {
                            m_rollBallGrid.AreaChangePos(touchPoint - m_touchPointBegin, action, true);
                            isMoveSelect = true;
                        }
                    } else if (action == PointerState.Up) {
                        Debug.Log("boardTouchActionArea action == 3......" + (m_rollBallGrid != null ? m_rollBallGrid.ToString() : ""));
                        if (m_rollBallGrid != null) {
                            m_rollBallGrid.AreaChangePos(touchPoint - m_touchPointBegin, action, true);
                            isMoveSelect = true;
                        }
                        // Cleared whether or not an area was held, so the next drag needs a new
                        // press.
                        m_rollBallGrid = null;
                    }
                }
                //3.test area
                if ((m_boardTypeArea == BoardTypeArea.LineMask_none && prefabeId == 101
                    || m_boardTypeArea == BoardTypeArea.BoardMaskArea && !isMoveSelect)
                    && gridX >= 0 && gridX < m_board.m_gridCnt.x
                        && gridY >= 0 && gridY < m_board.m_gridCnt.y && action == PointerState.Up) {
                    Debug.Log("BaseTargetsBoard::lineArea_boardTouchAction action:" + action.ToString());
                    // The first tap starts the path with one dot and no line.
                    if (m_pipeMoveGridPath.Count == 0) {
                        m_pipeMoveGridPath.Add(new Vector2(gridX, gridY));
                        lineArea_showAreaLine(true);
                    } else {
                        bool addResult = false;
                        bool createSelect = true;
                        // Once the path has at least two cells, tapping the first cell again
                        // closes it. The closing cell is added so the closing line gets drawn, and
                        // is then removed before the area is built.
                        if (m_pipeMoveGridPath.Count > 1) {
                            if (m_pipeMoveGridPath[0].x == gridX && m_pipeMoveGridPath[0].y == gridY) {
                                addResult = true;
                                createSelect = false;
                                m_pipeMoveGridPath.Add(new Vector2(gridX, gridY));
                                lineArea_showAreaLine(true);
                                // List.Remove drops the first entry equal to the value. Because
                                // the closing cell equals the first cell, index 0 is the one
                                // removed, and the closing copy stays at the end. So a path A,B,C
                                // closed by a tap on A hands B,C,A to the area.
                                m_pipeMoveGridPath.Remove(m_pipeMoveGridPath[m_pipeMoveGridPath.Count - 1]);
                                // Creates the area only if no existing area matches the path. When
                                // it does, the path and its drawing are cleared.
                                lineArea_operateArea();
                            }
                        }
                        if (!addResult) {
                            int lastIndex = m_pipeMoveGridPath.Count - 1;
                            // Tapping the last cell again discards the whole path along with its
                            // dots and lines.
                            if (m_pipeMoveGridPath[lastIndex].x == gridX && m_pipeMoveGridPath[lastIndex].y == gridY) {
                                addResult = true;
                                createSelect = false;
                                lineArea_showAreaLine(false);
                            }
                        }
                        Debug.Log("line area touch area doOper:" + addResult.ToString() + " createSelect:" + createSelect.ToString());
                        // Any other cell, including one already in the path, is appended and
                        // joined to the previous cell by a line.
                        if (createSelect) { 
                            m_pipeMoveGridPath.Add(new Vector2(gridX, gridY));
                            lineArea_showAreaLine(true);
                        } else {
                            if(!addResult) {
                                Debug.Log("line area touch area doOper:" + addResult.ToString()
                                    + " createSelect:" + createSelect.ToString() + " not create XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");

                            }
                        }
                    }
                    
                }

            } else if (prefabeId == 106) {
                // A release on an area advances its color through AddColorIndex, and only the
                // first hit changes.
                if (action == PointerState.Up) {
                    for (int i = 0; i < m_gridVector.Count; i++) {
                        if (m_gridVector[i].SelectArea(touchPoint)) {
                            m_gridVector[i].AddColorIndex();
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// With true, draws only the newest step: a dot at the last cell, plus the line from the
        /// previous cell once there are two or more cells. With false, hides the dots of the path
        /// cells and every pooled line, then empties the path.
        /// </summary>
        public void lineArea_showAreaLine(bool visible) {
            if (visible) {
                if (m_pipeMoveGridPath.Count == 0) return;
                Vector2 currentVect = m_pipeMoveGridPath[m_pipeMoveGridPath.Count - 1];
                lineArea_createLineDot(currentVect);
                if (m_pipeMoveGridPath.Count > 1) {
                    lineArea_createLine(m_pipeMoveGridPath[m_pipeMoveGridPath.Count - 2],
                        m_pipeMoveGridPath[m_pipeMoveGridPath.Count - 1]);
                }
            } else {
                for (int i = 0; i < m_pipeMoveGridPath.Count; i++) {
                    if (m_lineSpritesRow[(int)m_pipeMoveGridPath[i].x][(int)m_pipeMoveGridPath[i].y] != null) {
                        m_lineSpritesRow[(int)m_pipeMoveGridPath[i].x][(int)m_pipeMoveGridPath[i].y].SetActive(false);
                    }
                }
                for (int i = 0; i < m_lineAreaLines.Count; i++) {
                    m_lineAreaLines[i].SetActive(false);
                }
                m_pipeMoveGridPath.Clear();
            }
        }
        /// <summary>
        /// Reuses the first inactive pooled line, or else instantiates m_prefabeLine under
        /// m_boardGame and pools it; if the prefab is missing, nothing is drawn. With isGridIndex
        /// set, both points are cell indices converted by the board; otherwise they are board
        /// positions used as given.
        /// </summary>
        public void lineArea_createLine(Vector2 fromPoint, Vector2 toPoint, bool isGridIndex = true, float zorder = -1f) {
            Debug.Log("BaseTargetsBoard::lineArea_createLine fromPoint[" + fromPoint.x.ToString()
                + "," + fromPoint.y.ToString() + "] toPoint["
                + toPoint.x.ToString() + ","
                + toPoint.y.ToString() + "]");
            GameObject lineItem = null;
            for (int i = 0; i < m_lineAreaLines.Count; i++) {
                if (!m_lineAreaLines[i].activeSelf) {
                    lineItem = m_lineAreaLines[i];
                    lineItem.SetActive(true);
                    break;
                }
            }
            if (lineItem == null) {
                Debug.Log("BaseTargetsBoard::lineArea_createLine create new Line...");
                Transform parTrans = m_boardGame.transform;
                if (m_prefabeLine) {
                    lineItem = GameObject.Instantiate(m_prefabeLine);
                    if (parTrans) {
                        lineItem.transform.SetParent(parTrans, false);
                    }
                    m_lineAreaLines.Add(lineItem);
                }
            }
            if (lineItem != null) {
                // The prefab needs a child named Line. That child is rotated and stretched, while
                // the parent sits at the midpoint.
                Transform curLineTrans = lineItem.transform.Find("Line");
                Vector3 grid1Pos;
                Vector3 grid2Pos;
                if (isGridIndex) {
                    m_board.GridIndexToBoardPosition((int)fromPoint.x, (int)fromPoint.y, out grid1Pos);
                    m_board.GridIndexToBoardPosition((int)toPoint.x, (int)toPoint.y, out grid2Pos);
                } else {
                    grid1Pos = fromPoint;
                    grid2Pos = toPoint;
                }
                grid1Pos.z = zorder;
                grid2Pos.z = zorder;

                // Both ends share zorder, so the midpoint keeps that depth.
                lineItem.transform.localPosition = (grid1Pos + grid2Pos) * 0.5f;

                float zValue = 90;
                float dis = 1;
                // SetLineParam supplies the z rotation and the length, which become the child's
                // angle and x scale. The starting values 90 and 1 are replaced by its outputs.
                CommonHelper.SetLineParam(grid1Pos, grid2Pos, 0.1f, out zValue, out dis);
                curLineTrans.transform.localRotation = Quaternion.Euler(0, 0, zValue);
                Vector3 scale = curLineTrans.transform.localScale;
                scale.x = dis;
                curLineTrans.transform.localScale = scale;
            }
        }
        /// <summary>
        /// Returns the cell's dot. On first use the dot is created at depth -2; after that the
        /// cached dot is reactivated and repositioned. Returns null when no dot is cached and there
        /// is no prefab. gridPos must be a valid cell index.
        /// </summary>
        public GameObject lineArea_createLineDot(Vector2 gridPos) {
            GameObject lineDotItem = null;
            if (m_lineSpritesRow[(int)gridPos.x][(int)gridPos.y] == null) {
                Transform parTrans = m_boardGame.transform;
                if (m_prefabeLineDot) {
                    GameObject newItem = GameObject.Instantiate(m_prefabeLineDot);
                    if (parTrans) {
                        newItem.transform.SetParent(parTrans, false);
                    }
                    Vector3 gridBoardPos;
                    m_board.GridIndexToBoardPosition((int)gridPos.x, (int)gridPos.y, out gridBoardPos);
                    gridBoardPos.z = -2.0f;
                    newItem.transform.localPosition = gridBoardPos;
                    m_lineSpritesRow[(int)gridPos.x][(int)gridPos.y] = newItem;
                    lineDotItem = newItem;
                }
            } else if (m_lineSpritesRow[(int)gridPos.x][(int)gridPos.y] != null) {
                m_lineSpritesRow[(int)gridPos.x][(int)gridPos.y].SetActive(true);
                lineDotItem = m_lineSpritesRow[(int)gridPos.x][(int)gridPos.y];
                Vector3 gridBoardPos;
                m_board.GridIndexToBoardPosition((int)gridPos.x, (int)gridPos.y, out gridBoardPos);
                m_lineSpritesRow[(int)gridPos.x][(int)gridPos.y].transform.localPosition = gridBoardPos;
            }
            return lineDotItem;
        }
        /// <summary>
        /// Returns true only when a new area was made. When an existing area matches the path,
        /// nothing changes and the path stays drawn.
        /// </summary>
        public bool lineArea_operateArea() {
            List<GridPolygon> foundAreas;
            bool isFound = lineArea_findAreaByPoint(out foundAreas);
            if (!isFound) {
                lineArea_createArea(false, m_pipeMoveGridPath, m_colorIndex);
                lineArea_showAreaLine(false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Stops at the first area whose MatchAreaPoint accepts the current path, so the list holds
        /// at most one area. lineArea_operateArea uses only the bool.
        /// </summary>
        bool lineArea_findAreaByPoint(out List<GridPolygon> targetGrid) {
            targetGrid = new List<GridPolygon>();
            for (int i = 0; i < m_gridVector.Count; i++) {
                if (m_gridVector[i].MatchAreaPoint(m_pipeMoveGridPath)) {
                    targetGrid.Add(m_gridVector[i]);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Converts the cells to board points at depth -2. It then reuses the first area whose line
        /// is hidden, calling ShowArea, or instantiates the GridPolygon prefab at the board origin.
        /// Only a new area gets m_isAnswer, an answer-list entry, the DoConnectGridToBoard hook and
        /// ResetMe. Nothing is made if no area is hidden and the prefab is missing.
        /// </summary>
        public void lineArea_createArea(bool isAnswer,List<Vector2> areaGridPoints, int colorIndex) {
            List<Vector3> areaBoardPoints = new List<Vector3>();
            for (int i = 0; i < areaGridPoints.Count; i++) {
                Vector3 boardPos;
                m_board.GridIndexToBoardPosition((int)areaGridPoints[i].x, (int)areaGridPoints[i].y, out boardPos);
                boardPos.z = -2.0f;
                areaBoardPoints.Add(boardPos);
            }
            GridPolygon newGridPolygon = null;
            for (int i = 0; i < m_gridVector.Count; i++) {
                if (m_gridVector[i] != null && !m_gridVector[i].m_isShowLine) {
                    newGridPolygon = m_gridVector[i];
                    m_gridVector[i].ShowArea();
                    break;
                }
            }
            if (newGridPolygon == null && m_prefabeGridPolygon != null) {
                GameObject gridPolygonItem = GameObject.Instantiate(m_prefabeGridPolygon);
                gridPolygonItem.transform.SetParent(m_boardGame.transform, false);
                gridPolygonItem.transform.localPosition = Vector3.zero;
                newGridPolygon = gridPolygonItem.GetComponent<GridPolygon>();
                newGridPolygon.m_isAnswer = isAnswer;
                if (isAnswer) {
                    m_gridVecInfo.Add(newGridPolygon);
                }
                DoConnectGridToBoard(newGridPolygon);
                newGridPolygon.ResetMe();

            }
            if (newGridPolygon) {
                newGridPolygon.SetAreaInfo(areaBoardPoints, areaGridPoints);
                newGridPolygon.CreateAreaPoint(colorIndex);
            }
        }
        /// <summary>
        /// The base code returns "1" for every area, and subclasses can supply an id per area.
        /// </summary>
        public virtual void GetSimpleMapId(int index, out string mapId) {
            mapId = "1";
        }
        /// <summary>
        /// Builds one record per area: its map id, its color index, then each point's grid cell as
        /// x and y padded to two digits, then a dash. An area with id 1, color 2 and cells (3,4)
        /// and (12,5) gives 1203041205-. Indices of 100 or more take three digits.
        /// </summary>
        public void GetMapInfo(out string info) {
            string editeMapInfoXML = "";
            string mapId = "1";
            for (int i = 0; i < m_gridVector.Count; i++) {
                GetSimpleMapId(i, out mapId);
                editeMapInfoXML += mapId;
                editeMapInfoXML += m_gridVector[i].m_colorIndex.ToString();
                for (int j = 0; j < m_gridVector[i].m_areaVecPoint.Count; j++) {
                    Vector3 point = m_gridVector[i].m_areaVecPoint[j];
                    Vector2 gridIndex;
                    m_board.CheckPointToGridIndex(point, out gridIndex);
                    // Values below 10 get a leading zero. mapId is reused here as scratch text for
                    // the coordinate.
                    if (gridIndex.x < 10) {
                        mapId = string.Format("0{0}", (int)gridIndex.x);
                    } else {
                        mapId = string.Format("{0}", (int)gridIndex.x);
                    }
                    editeMapInfoXML += mapId;

                    if (gridIndex.y < 10) {
                        mapId = string.Format("0{0}", (int)gridIndex.y);
                    } else {
                        mapId = string.Format("{0}", (int)gridIndex.y);
                    }
                    editeMapInfoXML += mapId;
                }
                editeMapInfoXML += "-";
            }
            info = editeMapInfoXML;
        }
        /// <summary>
        /// Lists every area's cells like GetMapInfo, but without map id or color.
        /// MapManager.GetPosToStr formats each coordinate, and a dash follows each area.
        /// </summary>
        public void GetAnswerInfo(out string info) {
            string editeMapInfoXML = "";
            for (int i = 0; i < m_gridVector.Count; i++) {
                for (int j = 0; j < m_gridVector[i].m_areaVecPoint.Count; j++) {
                    Vector3 point = m_gridVector[i].m_areaVecPoint[j];
                    Vector2 gridIndex;
                    string parStr;
                    m_board.CheckPointToGridIndex(point, out gridIndex);
                    int x = (int)gridIndex.x;
                    MapManager.GetInstance().GetPosToStr(x, out parStr);
                    editeMapInfoXML += parStr;
                    int y = (int)gridIndex.y;
                    MapManager.GetInstance().GetPosToStr(y, out parStr);
                    editeMapInfoXML += parStr;
                }
                editeMapInfoXML += "-";
            }
            info = editeMapInfoXML;
        }
    }
}
