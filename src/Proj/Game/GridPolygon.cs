/*
 * Represents a polygon area on the board as vertex positions in m_areaVecPoint, with an untouched
 * copy kept for reset, plus grid indices in m_areaPoint. SetAreaInfo fills these. CreateAreaPoint
 * then builds the mesh, records the mesh position and, for mask areas, lets ProduceAreaInInfo
 * derive grid bounds and m_portCheck codes. AreaPointChange drags a single vertex, and
 * AreaChangePos drags the whole polygon, snapping it to whole cells and clamping it inside the
 * board on release. ResetMe restores the recorded vertices and position. m_board must be set
 * before the pointer handlers run, and m_boardArea before a vertex drag ends.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Base;

namespace Game.Proj.Game
{
    [RequireComponent(typeof(PolygonMesh))]
    //多边形区域
    public class GridPolygon : MonoBehaviour
    {
        //color index
        [HideInInspector]
        public int m_colorIndex = 1;
        public GridTypeArea m_gridTypeArea;              //area type

        /// <summary>
        /// Keys are gridX + gridY * 100, and values are the grid index itself. Two indices collide
        /// once an x reaches 100.
        /// </summary>
        private Dictionary<int, Vector2> m_areaPoint = null;   //区域包含的区域点       //mask info
        [HideInInspector]
        public List<Vector3> m_areaVecPoint = null;          //point array info
        /// <summary>
        /// Filled alongside m_areaVecPoint by SetAreaInfo and copied back by ResetMe.
        /// </summary>
        public List<Vector3> m_areaVecPointOrign = null;          //point array info

        /// <summary>
        /// Index of the vertex being dragged. -1 means none; ResetMe and pointer Up both set it to
        /// -1.
        /// </summary>
        int m_selectedVertex = 0;
        /// <summary>
        /// Mesh local position captured on pointer Down. Move and Up place the mesh at this
        /// position plus the drag offset.
        /// </summary>
        Vector3 m_areaPosTmp = Vector3.zero;
        [HideInInspector]
        public Vector2 m_gridRealPos1 = Vector2.zero;          //real grid index use at game show
        [HideInInspector]
        public Vector2 m_gridRealPos2 = Vector2.zero;          //real grid index use at game show

        private PolygonMesh m_polyMesh = null;

        [HideInInspector]
        public Board m_board = null;            //board
        [HideInInspector]
        public BoardArea m_boardArea = null;    //boardarea param
        [HideInInspector]
        public bool m_isShowLine = false;       //Is area show
        [HideInInspector]
        public bool m_isAnswer = false;         //Is area use for anwser
        /// <summary>
        /// Codes built by ProduceAreaInInfo in the form (row+1)*1000 + (column+1)*10 + side.
        /// </summary>
        [HideInInspector]
        public List<int> m_portCheck = null;    //used for check area grid num -1001--

        //记录多边形path原始坐标
        Vector3 m_polygonMeshOrignPos = Vector3.zero;        //polygonmesh pos
        //初始化
        void Awake()
        {
            // Collections are created only when null, so lists already filled through
            // serialization are kept.
            if (m_areaPoint == null)
            {
                m_areaPoint = new Dictionary<int, Vector2>();
            }

            if (m_areaVecPoint == null)
            {
                m_areaVecPoint = new List<Vector3>();
            }

            if (m_areaVecPointOrign == null)
            {
                m_areaVecPointOrign = new List<Vector3>();
            }

            if (m_portCheck == null)
            {
                m_portCheck = new List<int>();
            }

            m_polyMesh = GetComponent<PolygonMesh>();
        }

        // Use this for initialization
        void Start()
        {
            
        }

        public void ResetMe()
        {
            // Also recomputes the port info for every area type, which rewrites the grid bounds
            // and undoes any shift made by AreaChangePos.
            m_selectedVertex = -1;
            if (m_polyMesh)
            {
                m_polyMesh.transform.localPosition = m_polygonMeshOrignPos;
            }
            m_areaVecPoint.Clear();
            for (int i = 0; i < m_areaVecPointOrign.Count; i++)
            {
                m_areaVecPoint.Add(m_areaVecPointOrign[i]);
            }
            if (m_polyMesh)
            {
                m_polyMesh.InitWithVertex(m_areaVecPoint, 0);
            }

            ProduceAreaInInfo();
        }

        //隐藏区域
        public void HideArea()
        {
            // With m_isShowLine false, MatchAreaPoint rejects every input until CreateAreaPoint
            // sets it again.
            m_isShowLine = false;
            this.gameObject.SetActive(false);          
        }

        //显示区域
        public void ShowArea()
        {
            // ShowArea clears the flag as well; only CreateAreaPoint sets it back to true.
            m_isShowLine = false;
            this.gameObject.SetActive(true);
        }

        //判定点击的点是否在多边形内
        public bool SelectArea(Vector2 point)
        {
            if (CommonHelper.SelectAreaTest(m_areaVecPoint, point) == true)
            {
                return true;
            }
            return false;
        }

        //拖动多边形顶点
        public bool AreaPointChange(int type, Vector2 posSelect)
        {
            // Tells the caller whether a vertex drag is in progress. On Down it turns true only if
            // a vertex was hit.
            bool isMove = (m_selectedVertex >= 0) ? true : false;
            if (type == PointerState.Down)
            {
                m_selectedVertex = -1;
                Vector2 gridSize = m_board.m_gridSize;
                // Picks the first vertex whose cell-sized box contains the press. With 1x1 cells,
                // a vertex at (2,3) and a press at (2.4,3.3): 0.8 < 1 and 0.6 < 1, so that vertex
                // is selected.
                for (int i = 0; i < m_areaVecPoint.Count; i++)
                {
                    if (Mathf.Abs(posSelect.x -  m_areaVecPoint[i].x) * 2 < gridSize.x && 
                             Mathf.Abs(posSelect.y -  m_areaVecPoint[i].y) * 2 < gridSize.y)
                    {
                        m_selectedVertex = i;
                        isMove = true;
                        break;
                    }           
                }
            }
            else if (type == PointerState.Move)
            {
                if (m_selectedVertex < 0) return isMove;

                if (m_polyMesh)
                {
                    // Only the mesh follows the pointer here; m_areaVecPoint is not updated until
                    // Up.
                    m_polyMesh.UpdateVertex(m_selectedVertex, posSelect);
                }
            }
            else if (type == PointerState.Up)
            {
                if (m_selectedVertex < 0) return isMove;

                Vector3 newPos;
                // The snapped position replaces the vertex. m_areaPoint, m_portCheck and the grid
                // bounds are left as they were.
                this.m_board.CheckPointToBoard(posSelect, out newPos);
                Debug.Log("BaseGridTarget::areaPointChange action == 3......newPos:[" + newPos.x + "," + newPos.y + "]");
                m_areaVecPoint[m_selectedVertex] = newPos;
                if (m_polyMesh != null)
                {
                    m_polyMesh.InitWithVertex(m_areaVecPoint, 0);
                }
                m_boardArea.lineArea_showAreaLine(false);
                m_selectedVertex = -1;
            }
            return isMove;
        }

        /// <summary>
        /// offset is the total drag since Down, not a per-frame delta, because each call adds it to
        /// m_areaPosTmp.
        /// </summary>
        public void AreaChangePos(Vector2 offset, int action, bool check = true)
        {
            if (m_polyMesh != null)
            {
                if (action == PointerState.Down)
                {
                    m_areaPosTmp = m_polyMesh.transform.localPosition;
                }
                else
                {
                    Vector3 newpos = m_areaPosTmp;
                    newpos.x += offset.x;
                    newpos.y += offset.y;
                    m_polyMesh.transform.localPosition = newpos;
                }

                //mask move fix to grid pos
                if (action == PointerState.Up)
                {
                    if (m_board != null)
                    {
                        Vector2 gridSize = m_board.m_gridSize;
                        Vector2 limitPos = Vector2.zero;
                        Vector2 limitOffset = m_board.m_gridCnt;

                        // Rounds the drag to the nearest whole number of cells. With 1-unit cells,
                        // offset 1.6 gives floor(2.1) = 2, -0.4 gives 0, and -0.6 gives -1.
                        float ox = Mathf.Floor((offset.x + gridSize.x * 0.5f) / gridSize.x);
                        float oy = Mathf.Floor((offset.y + gridSize.y * 0.5f) / gridSize.y);
                        for (int i = 0; i < m_areaVecPoint.Count; i++)
                        {
                            Vector3 point = m_areaVecPoint[i];
                            point.x += ox * gridSize.x;
                            point.y += oy * gridSize.y;
                            CommonHelper.RoundValue(4, ref point);
                            m_areaVecPoint[i] = point;
                        }
                        // Requires at least one vertex; an empty list throws
                        // ArgumentOutOfRangeException here.
                        float minx = m_areaVecPoint[0].x;
                        float maxx = m_areaVecPoint[0].x;
                        float miny= m_areaVecPoint[0].y;
                        float maxy= m_areaVecPoint[0].y;
                        for (int i = 0; i < m_areaVecPoint.Count; i++)
                        {
                            minx = (minx > m_areaVecPoint[i].x) ? m_areaVecPoint[i].x : minx;
                            maxx = (maxx < m_areaVecPoint[i].x) ? m_areaVecPoint[i].x : maxx;
                            miny = (miny > m_areaVecPoint[i].y) ? m_areaVecPoint[i].y : miny;
                            maxy = (maxy < m_areaVecPoint[i].y) ? m_areaVecPoint[i].y : maxy;
                        }
                        float opx = 0, opy = 0;
                        if (check)
                        {
                            // The board is taken as centred on the origin with m_gridCnt cells,
                            // and the limits are the centres of its outermost cells. With 8 cells
                            // of size 1 the limit is ±3.5, so a minx of -4.5 gives opx = 1.
                            if (minx < limitPos.x - gridSize.x * limitOffset.x * 0.5f + gridSize.x * 0.5f)
                            {
                                opx = limitPos.x - gridSize.x * limitOffset.x * 0.5f + gridSize.x * 0.5f - minx;
                            }
                            if (maxx > limitPos.x + gridSize.x * limitOffset.x * 0.5f-gridSize.x * 0.5f)
                            {
                                opx = limitPos.x + gridSize.x * limitOffset.x * 0.5f - gridSize.x * 0.5f - maxx;
                            }
                            if (miny < limitPos.y - gridSize.y * limitOffset.y * 0.5f + gridSize.y * 0.5f)
                            {
                                opy = limitPos.y - gridSize.y * limitOffset.y * 0.5f + gridSize.y * 0.5f - miny;
                            }
                            if (maxy > limitPos.y + gridSize.y * limitOffset.y * 0.5f - gridSize.y * 0.5f)
                            {
                                opy = limitPos.y + gridSize.y * limitOffset.y * 0.5f - gridSize.y * 0.5f - maxy;
                            }
                            for (int i = 0; i < m_areaVecPoint.Count; i++)
                            {
                                Vector3 point = m_areaVecPoint[i];
                                point.x += opx;
                                point.y += opy;
                                CommonHelper.RoundValue(4, ref point);
                                m_areaVecPoint[i] = point;
                            }
                        }
                        // Derived from the Down position rather than the current mesh position, so
                        // the mesh always ends exactly on whole cells plus the clamp correction.
                        Vector3 posTmp = m_polyMesh.transform.localPosition;
                        posTmp.x = m_areaPosTmp.x + ox * gridSize.x + opx;
                        posTmp.y = m_areaPosTmp.y + oy * gridSize.y + opy;
                        CommonHelper.RoundValue(2, ref posTmp);
                        m_polyMesh.transform.localPosition = posTmp;
                        //update board data for move
                        m_gridRealPos1.x += ox;
                        m_gridRealPos1.y += oy;
                        m_gridRealPos2.x += ox;
                        m_gridRealPos2.y += oy;
                        if (!m_isAnswer)
                        {
                            // Non-answer areas are clamped into indices 0 to m_gridCnt-1. With 8
                            // columns, pos1.x = -1 gives cx = 1, and pos2.x = 9 gives cx = -2.
                            // Answer areas keep their unclamped indices.
                            int cx = 0, cy = 0;
                            if (m_gridRealPos1.x < 0)
                            {
                                cx = (int)(0 - m_gridRealPos1.x);
                            }
                            else if (m_gridRealPos2.x > limitOffset.x - 1)
                            {
                                cx = (int)(limitOffset.x - 1 - m_gridRealPos2.x);
                            }
                            if (m_gridRealPos1.y < 0)
                            {
                                cy = (int)(0 - m_gridRealPos1.y);
                            }
                            else if (m_gridRealPos2.y > limitOffset.y - 1)
                            {
                                cy = (int)(limitOffset.y - 1 - m_gridRealPos2.y);
                            }
                            m_gridRealPos1.x += cx;
                            m_gridRealPos1.y += cy;
                            m_gridRealPos2.x += cx;
                            m_gridRealPos2.y += cy;
                        }
                        CommonHelper.RoundValue(4, ref m_gridRealPos1);
                        CommonHelper.RoundValue(4, ref m_gridRealPos2);
                    }
                }
            }
        }

        //next color
        public void AddColorIndex()
        {
            m_colorIndex++;
            // The incremented index passes through GetTeamOrderColor, which sets the stored value.
            ChangeAreaColor(m_colorIndex);
        }

        public void ChangeAreaColor(int colorIndex)
        {
            Color fromcol;
            m_colorIndex = CommonHelper.GetTeamOrderColor((int)ColorType.Team, colorIndex, out fromcol);
            MeshRenderer meshr = this.GetComponent<MeshRenderer>();
            if (meshr)
            {
                // Renderer.material gives this renderer its own material instance, so other
                // objects using the same material keep their colour.
                meshr.material.SetColor("_Color", fromcol);
            }
        }

        //判断区域点是否相同
        public bool MatchAreaPoint(List<Vector2> pointVec)
        {
            // Compares grid points in any order. For an area {(1,2),(2,2)} with keys 201 and 202,
            // the input (2,2),(1,2) matches.
            if (m_areaPoint.Count != pointVec.Count || !m_isShowLine) return false;

            int cnt = m_areaPoint.Count;
            for (int i = 0; i < pointVec.Count; i++)
            {
                // Uses the same key formula as SetAreaInfo, after truncating each coordinate to an
                // int.
                int header = (int)pointVec[i].x + (int)pointVec[i].y * 100;
                if (m_areaPoint.ContainsKey(header))
                {
                    cnt--;
                }
                else
                {
                    return false;
                }
            }
            if (cnt == 0) return true;

            return false;
        }

        //根据点和棋盘格索引信息生成区域信息
        public void SetAreaInfo(List<Vector3> pointVec, List<Vector2> gridIndex)
        {
            m_areaPoint.Clear();
            m_areaVecPoint.Clear();
            m_areaVecPointOrign.Clear();
            // pointVec and gridIndex are paired by index, so gridIndex needs at least
            // pointVec.Count entries. A repeated grid index makes Dictionary.Add throw.
            for (int i = 0; i < pointVec.Count; i++)
            {
                Vector2 point = gridIndex[i];
                m_areaPoint.Add((int)gridIndex[i].x + (int)gridIndex[i].y * 100, point);
                m_areaVecPoint.Add(pointVec[i]);
                m_areaVecPointOrign.Add(pointVec[i]);
            }
        }

        //init mesh for normal
        public void CreateAreaPoint(int colorIndex)
        {
            if (m_polyMesh)
            {
                // Expects SetAreaInfo to have filled the vertices first.
                m_polyMesh.InitWithVertex(m_areaVecPoint, 0);
                m_polygonMeshOrignPos = m_polyMesh.transform.localPosition;
            }
            m_isShowLine = true;
            if (m_gridTypeArea == GridTypeArea.MaskArea)
            {
                ProduceAreaInInfo();
            }

            //change area color
            if (colorIndex >= 0)
            {
                this.ChangeAreaColor(colorIndex);
            }

            Debug.Log("GridPolygon CreateAreaPoint:" + GetAreaStr());
        }

        //根据区域信息生成对应的包含点列表，规则：(sj+1)*1000+(si+1)*10+方向,si为区域的横坐标index,sj为区域纵坐标的index
        private void ProduceAreaInInfo()
        {
            // Needs a board and at least one grid point; otherwise the previous bounds and codes
            // are left untouched.
            if (m_board == null || m_areaPoint.Count <= 0) return;
            //cal mask area by grid
            int maxx = 0, maxy = 0;
            int minx = 0, miny = 0;
            bool first = true;
            foreach (KeyValuePair<int, Vector2> data in m_areaPoint)
            {
                if (first)
                {
                    minx = (int)data.Value.x;
                    miny = (int)data.Value.y;
                    maxx = (int)data.Value.x;
                    maxy = (int)data.Value.y;
                    first = false;
                }
                if (minx > data.Value.x)
                {
                    minx = (int)data.Value.x;
                }
                if (miny > data.Value.y)
                {
                    miny = (int)data.Value.y;
                }
                if (maxx < data.Value.x)
                {
                    maxx = (int)data.Value.x;
                }
                if (maxy < data.Value.y)
                {
                    maxy = (int)data.Value.y;
                }
            }
            m_gridRealPos1.x = minx;
            m_gridRealPos1.y = miny;
            m_gridRealPos2.x = maxx;
            m_gridRealPos2.y = maxy;
            Vector2 gridSize = m_board.m_gridSize;
            m_portCheck.Clear();
            // Grid indices are lattice points, and the loops visit the cells between them: bounds
            // 0..2 on x give columns 0 and 1. An area whose points all share one index produces no
            // codes.
            if (minx != maxx || miny != maxy)   // is a point if both value is the same
            {
                for (int si = 0; si < maxx - minx; si++)
                {
                    for (int sj = 0; sj < maxy - miny; sj++)
                    {
                        Vector3 pos;
                        // Each cell centre is the board position of its corner index plus half a
                        // cell. Four samples a quarter cell away in -x, -y, +x and +y become sides
                        // 1 to 4.
                        m_board.GridIndexToBoardPosition(minx + si, miny + sj, out pos);
                        pos.x += gridSize.x * 0.5f;
                        pos.y += gridSize.y * 0.5f;
                        Vector2 point = pos;
                        point.x -= gridSize.x * 0.25f;
                        if (CommonHelper.SelectAreaTest(m_areaVecPoint, point) == true)
                        {
                            // Example: column si = 1, row sj = 0, side 1 gives 1*1000 + 2*10 + 1 =
                            // 1021.
                            m_portCheck.Add((sj + 1) * 1000 + (si + 1) * 10 + 1);
                        }
                        point = pos;
                        point.y -= gridSize.y * 0.25f;
                        if (CommonHelper.SelectAreaTest(m_areaVecPoint, point) == true)
                        {
                            m_portCheck.Add((sj + 1) * 1000 + (si + 1) * 10 + 2);
                        }
                        point = pos;
                        point.x += gridSize.x * 0.25f;
                        if (CommonHelper.SelectAreaTest(m_areaVecPoint, point) == true)
                        {
                            m_portCheck.Add((sj + 1) * 1000 + (si + 1) * 10 + 3);
                        }
                        point = pos;
                        point.y += gridSize.y * 0.25f;
                        if (CommonHelper.SelectAreaTest(m_areaVecPoint, point) == true)
                        {
                            m_portCheck.Add((sj + 1) * 1000 + (si + 1) * 10 + 4);
                        }
                    }
                }
            }
        }

        public string GetAreaStr()
        {
            string pointInfo = "";
            for (int i = 0; i < m_areaVecPoint.Count; i++)
            {
                // Each vertex is scaled by 100 and truncated, so (1.25,-0.5) becomes "[125,-50],",
                // and the string ends with a trailing comma.
                pointInfo += string.Format ("[{0},{1}],", (int)(m_areaVecPoint[i].x * 100), (int)(m_areaVecPoint[i].y * 100));
            }
            return pointInfo;
        }
    }
}
