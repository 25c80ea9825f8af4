/*
 * Runs a dot-and-line board on top of DotLineBoard, adding a level editor, map and answer strings,
 * and hints. Awake loads the line and touch prefabs from the current game's bundle, and Start
 * creates the lines and touch areas before the base Start runs. AddTouch and RemoveTouch hook
 * three edit handlers to the shared InputController only while an edit item exists. In edit mode a
 * press picks a dot and a drag moves it in board-local space. A release then snaps the dot, puts
 * it back, creates a dot or deletes one. HintAnswer reads a digit string in the layout
 * GetAnswerInfo writes, row lines first and column lines after.
 */
using UnityEngine;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using Game.Proj.UI;

namespace Game.Proj.Game
{
    public class DotPtoPBoard : DotLineBoard
    {
        /// <summary>
        /// Holds the dot picked by the last edit press. It is cleared at each press and when a
        /// release lands off the board.
        /// </summary>
        private GameObject m_editeSelectGrid;
        /// <summary>
        /// Turns true once a drag has moved the picked dot, and it decides whether a release snaps
        /// the dot or acts as a placement.
        /// </summary>
        private bool m_isEditMove;
        /// <summary>
        /// Grid cell the picked dot came from, used to put it back when the release lands off the
        /// board.
        /// </summary>
        private Vector2 m_selectGridOrignIndex;
        protected override void Awake()
        {
            base.Awake();
            GameInfomation gameInfo = DataManager.GetInstance().currentGameInfomation;
            // Loading both prefabs in Awake has them ready before Start builds the board.
            m_linePrefabe = ResManager.GetInstance().LoadRes<GameObject>("G10210/Prefabs/DotLine.prefab", gameInfo.GetBunndleName(), 0);
            m_touchPrefabe = ResManager.GetInstance().LoadRes<GameObject>("G10210/Prefabs/DotTouch.prefab", gameInfo.GetBunndleName(), 0);
        }
        protected override void Start()
        {
            // The lines and touch objects exist before the base Start runs.
            BoardLineCreate();
            BoardTouchCreate();
            base.Start();
        }
        protected override void AddTouch()
        {
            base.AddTouch();
            // The edit handlers join the base ones only when an edit item exists at that moment.
            // RemoveTouch tests the same condition before unhooking them.
            if (EditItem.Editinstance() != null)
            {
                Singleton<InputController>.instance.pressed += PressedEdite;
                Singleton<InputController>.instance.dragged += DraggedEdite;
                Singleton<InputController>.instance.released += ReleasedEdite;
            }
        }
        protected override void RemoveTouch()
        {
            base.RemoveTouch();
            if (EditItem.Editinstance() != null)
            {
                Singleton<InputController>.instance.pressed -= PressedEdite;
                Singleton<InputController>.instance.dragged -= DraggedEdite;
                Singleton<InputController>.instance.released -= ReleasedEdite;
            }
        }
        public void CreateDotLine(int typeId, int gridIndexX, int gridIndexY, bool doConnect)
        {
            GameObject prefab = null;
            // The board map supplies the prefab for typeId, and with none nothing is created.
            MapBoard.instanceMe().GetGridPrefabe(typeId, out prefab);
            Vector3 position = Vector3.zero;
            if (prefab)
            {
                GameObject dot = Object.Instantiate(prefab);
                dot.transform.SetParent(transform, false);
                m_board.GridIndexToBoardPosition(gridIndexX, gridIndexY, out position);
                // A placed dot sits at z -2, while a dot being dragged sits at -1.
                position.z = -2f;
                dot.transform.localPosition = position;
                if (doConnect)
                {
                    // Only a connected dot is registered with the board.
                    DoConnectGridToBoard(dot.transform);
                }
            }
        }
        public void PressedEdite(PointerActionInfo pointerActionInfo)
        {
            // All three edit handlers ignore a gesture that began over UI.
            if (pointerActionInfo.startedOverUI)
            {
                return;
            }
            if (EditItem.Editinstance() == null)
            {
                return;
            }
            Vector2 touchPosition = Vector2.zero;
            Vector3 worldPosition = Vector3.zero;
            int gridIndexX = 0;
            int gridIndexY = 0;
            Vector2 gridPosition = Vector2.zero;
            if (EditItem.Editinstance().IsEditeModel())
            {
                // TouchBoard gives the touch position and its grid cell. Subtracting the board's
                // local position turns that position into the board-local space of its children.
                bool isOnBoard = m_board.TouchBoard(pointerActionInfo, out touchPosition, out worldPosition, out gridIndexX, out gridIndexY, out gridPosition);
                Debug.Log("PipeBoard PressedEdite [" + gridIndexX + "," + gridIndexY + "]......res:" + isOnBoard);
                touchPosition.x -= transform.localPosition.x;
                touchPosition.y -= transform.localPosition.y;
                // Clearing the selection at every press keeps a dot from an earlier gesture from
                // moving.
                m_editeSelectGrid = null;
                m_isEditMove = false;
                if (isOnBoard)
                {
                    m_board.SelectGrid(touchPosition, out m_editeSelectGrid);
                    if (m_editeSelectGrid != null)
                    {
                        m_selectGridOrignIndex.x = gridIndexX;
                        m_selectGridOrignIndex.y = gridIndexY;
                    }
                }
            }
        }
        public void DraggedEdite(PointerActionInfo pointerActionInfo)
        {
            if (pointerActionInfo.startedOverUI)
            {
                return;
            }
            if (EditItem.Editinstance() == null)
            {
                return;
            }
            Vector2 touchPosition = Vector2.zero;
            Vector3 worldPosition = Vector3.zero;
            int gridIndexX = 0;
            int gridIndexY = 0;
            Vector2 gridPosition = Vector2.zero;
            if (EditItem.Editinstance().IsEditeModel())
            {
                bool isOnBoard = m_board.TouchBoard(pointerActionInfo, out touchPosition, out worldPosition, out gridIndexX, out gridIndexY, out gridPosition);
                Debug.Log("PipeBoard DraggedEdite [" + gridIndexX + "," + gridIndexY + "]......res:" + isOnBoard);
                touchPosition.x -= transform.localPosition.x;
                touchPosition.y -= transform.localPosition.y;
                // The dot follows the pointer only while the pointer is over the board and a dot
                // is picked.
                if (isOnBoard && m_editeSelectGrid)
                {
                    Vector3 position = touchPosition;
                    position.z = -1f;
                    m_editeSelectGrid.transform.localPosition = position;
                    m_isEditMove = true;
                }
            }
        }
        public void ReleasedEdite(PointerActionInfo pointerActionInfo)
        {
            if (pointerActionInfo.startedOverUI)
            {
                return;
            }
            if (EditItem.Editinstance() == null)
            {
                return;
            }
            Vector2 touchPosition = Vector2.zero;
            Vector3 worldPosition = Vector3.zero;
            int gridIndexX = 0;
            int gridIndexY = 0;
            Vector2 gridPosition = Vector2.zero;
            GameObject selectedGrid = null;
            Vector3 originPosition = Vector3.zero;
            if (EditItem.Editinstance().IsEditeModel())
            {
                bool isOnBoard = m_board.TouchBoard(pointerActionInfo, out touchPosition, out worldPosition, out gridIndexX, out gridIndexY, out gridPosition);
                touchPosition.x -= transform.localPosition.x;
                touchPosition.y -= transform.localPosition.y;
                Debug.Log("PipeBoard ReleasedEdite [" + gridIndexX + "," + gridIndexY + "]......res:" + isOnBoard);
                if (isOnBoard)
                {
                    if (m_isEditMove)
                    {
                        // A moved dot is snapped to the board where it was dropped, and the
                        // release ends there without creating or deleting anything.
                        DoConnectGridToBoard(m_editeSelectGrid.transform);
                        return;
                    }
                    bool isRightClick = false;
                    // The cast holds only for mouse input, which is why mousePresent is tested
                    // first. Mouse button 1 counts as a right click.
                    if (Input.mousePresent && ((MouseButtonInfo)pointerActionInfo).mouseButtonId == 1)
                    {
                        isRightClick = true;
                    }
                    m_board.SelectGrid(touchPosition, out selectedGrid);
                    // Edit prefab id 114 or a right click deletes the dot under the pointer, if
                    // there is one. Any other id creates a connected dot of that id at the
                    // released cell.
                    if (EditItem.Editinstance().PrefabeId == 114 || isRightClick)
                    {
                        if (selectedGrid != null)
                        {
                            Object.Destroy(selectedGrid);
                        }
                    }
                    else
                    {
                        CreateDotLine(EditItem.Editinstance().PrefabeId, gridIndexX, gridIndexY, true);
                    }
                }
                else
                {
                    if (m_isEditMove)
                    {
                        // When a moved dot is released off the board, it returns to the cell it
                        // was picked from.
                        m_board.GridIndexToBoardPosition((int)m_selectGridOrignIndex.x, (int)m_selectGridOrignIndex.y, out originPosition);
                        m_editeSelectGrid.transform.localPosition = originPosition;
                    }
                    m_editeSelectGrid = null;
                }
            }
        }
        /// <summary>
        /// Walks the board's children in order. Each child with a DotHeader adds its type text from
        /// the map's table, then its x and y cells as text when it has GridInfo. A type missing
        /// from the table adds nothing, because concatenating null adds an empty string.
        /// </summary>
        public void GetMapInfo(out string mapInfo)
        {
            string result = "";
            string posText = "";
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                DotHeader header = child.GetComponent<DotHeader>();
                if (header)
                {
                    string typeText;
                    Map10210.Mapinstance().m_typeToSimpleMapId.TryGetValue(header.m_gridType, out typeText);
                    result += typeText;
                    GridInfo gridInfo = child.GetComponent<GridInfo>();
                    if (gridInfo)
                    {
                        MapManager.GetInstance().GetPosToStr((int)gridInfo.gridIndex.x, out posText);
                        result += posText;
                        MapManager.GetInstance().GetPosToStr((int)gridInfo.gridIndex.y, out posText);
                        result += posText;
                    }
                }
            }
            mapInfo = result;
        }
        /// <summary>
        /// Writes one tag per line sprite: all row lines first, then all column lines, each in
        /// nested list order.
        /// </summary>
        public void GetAnswerInfo(out string answerInfo)
        {
            string result = "";
            for (int row = 0; row < m_lineSpritesRow.Count; row++)
            {
                for (int col = 0; col < m_lineSpritesRow[row].Count; col++)
                {
                    result += m_lineSpritesRow[row][col].GetComponent<ObjectTag>().objectTag.ToString();
                }
            }
            for (int row = 0; row < m_lineSpritesCol.Count; row++)
            {
                for (int col = 0; col < m_lineSpritesCol[row].Count; col++)
                {
                    result += m_lineSpritesCol[row][col].GetComponent<ObjectTag>().objectTag.ToString();
                }
            }
            answerInfo = result;
        }
        public void HintAnswer(string answerInfo)
        {
            // The flag is set only after the game state check, so a call made while not playing
            // does not block a later hint on this board.
            if (m_isOnHint)
            {
                return;
            }
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            m_isOnHint = true;
            // An x by y grid has (x-1)*y row lines and x*(y-1) column lines. A 5 by 5 grid
            // therefore takes 20 + 20 = 40 characters, and a shorter string makes Substring throw.
            int rowLength = (int)((m_board.m_gridCnt.x - 1f) * m_board.m_gridCnt.y);
            string part = answerInfo.Substring(0, rowLength);
            int index = 0;
            for (int row = 0; row < m_lineSpritesRow.Count; row++)
            {
                for (int col = 0; col < m_lineSpritesRow[row].Count; col++)
                {
                    if (index < part.Length)
                    {
                        // Each character must be a digit. 0 hides the line and resets it to white.
                        // 1 up to m_gridVector.Count-1 shows the line in the sprite color of that
                        // m_gridVector entry. Any other digit leaves the line as it was.
                        int colorId = int.Parse(part.Substring(index, 1));
                        if (colorId == 0)
                        {
                            m_lineSpritesRow[row][col].SetActive(false);
                            m_lineSpritesRow[row][col].GetComponent<SpriteRenderer>().color = Color.white;
                        }
                        if (colorId > 0 && colorId < m_gridVector.Count)
                        {
                            m_lineSpritesRow[row][col].SetActive(true);
                            m_lineSpritesRow[row][col].GetComponent<SpriteRenderer>().color = m_gridVector[colorId].GetComponent<SpriteRenderer>().color;
                        }
                    }
                    // index moves on even past the end of the part, so lines beyond it stay
                    // unchanged.
                    index++;
                }
            }
            part = answerInfo.Substring(rowLength, (int)(m_board.m_gridCnt.x * (m_board.m_gridCnt.y - 1f)));
            index = 0;
            for (int row = 0; row < m_lineSpritesCol.Count; row++)
            {
                for (int col = 0; col < m_lineSpritesCol[row].Count; col++)
                {
                    if (index < part.Length)
                    {
                        int colorId = int.Parse(part.Substring(index, 1));
                        if (colorId == 0)
                        {
                            m_lineSpritesCol[row][col].SetActive(false);
                            m_lineSpritesCol[row][col].GetComponent<SpriteRenderer>().color = Color.white;
                        }
                        if (colorId > 0 && colorId < m_gridVector.Count)
                        {
                            m_lineSpritesCol[row][col].SetActive(true);
                            m_lineSpritesCol[row][col].GetComponent<SpriteRenderer>().color = m_gridVector[colorId].GetComponent<SpriteRenderer>().color;
                        }
                    }
                    index++;
                }
            }
            // Once the lines are drawn, the board state is checked with true, DataManager records
            // the hint, and a coin refresh event is broadcast.
            DotLineDots_checkBoardState(true);
            DataManager.GetInstance().doHint();
            EventCenter.Broadcast((int)EventDefine.EventRefreshCoin);
        }
    }
}
