/*
 * A pipe piece on the grid that can slide to a new cell, turn in quarter steps, and carry a ball
 * from an entry port to an exit port. Ports are numbered 1 to 4 clockwise, at the -y, -x, +y and
 * +x edges of the local frame. GetConnectInfo maps an entry to an exit through m_ports and
 * m_portsConnect, shifted by the rotation factor. Rollball turns that pair into a straight run
 * (m_isRollBall 1) or a quarter arc (2). Update then advances MoveGrid, MoveBall or CircleBall
 * once per frame, and on arrival the MovePipeBoard is told. Sliding and straight ball runs share
 * m_cutMoveSpeed and m_moveTarget.
 */
using Game.Base;
using Game.Proj.Manager;

namespace Game.Proj.Game {
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// GridInfo supplies m_gridSize, which is scaled by localScale.x to get the half-cell distances
    /// used for ball targets and arcs.
    /// </summary>
    [RequireComponent(typeof(GridInfo))]
    public class MovePipe : MonoBehaviour {
        /// <summary>
        /// PMHeard is the only type tested here; it gives an entry of -1 special handling in
        /// GetConnectInfo.
        /// </summary>
        public GridType10211 m_gridType;
        /// <summary>
        /// Indexed by unrotated port number 1..4, with index 0 never read as a port; a positive
        /// entry marks that port as open.
        /// </summary>
        public List<int> m_ports;
        /// <summary>
        /// Exit codes indexed by unrotated entry port: 0 means the ball stops at the centre, 1..4
        /// name an exit, and codes above 10 or 100 are shifted digit by digit in GetConnectInfo.
        /// </summary>
        public List<int> m_portsConnect;
        /// <summary>
        /// MoveToGrid starts a slide only when this is true.
        /// </summary>
        public bool m_isMoveGrid;
        /// <summary>
        /// Distance added on each frame of a slide; it is not multiplied by Time.deltaTime.
        /// </summary>
        public float m_moveSpeed;

        /// <summary>
        /// Factor 1..4 restored by ResetMe; 1 means no turn.
        /// </summary>
        public int m_orignRotateFactor = 1;

        /// <summary>
        /// Only this child is turned by ChangeRotateState, so port logic follows m_tmpRotateFactor
        /// rather than this object's own rotation.
        /// </summary>
        public GameObject m_pipe;

        private GridInfo m_gridInfo;
        // 运行时
        [HideInInspector]
        public MovePipeBoard movePipeBoard;
        // 移动状态
        [HideInInspector]
        public bool m_isMoveStateTmp;
        // 目标
        private Vector3 m_moveTarget;
        /// <summary>
        /// Per-frame step. Exactly one axis is nonzero for a real move, and its sign selects the
        /// branch in MoveGrid and MoveBall.
        /// </summary>
        private Vector2 m_cutMoveSpeed;
        // 当前临时编辑方式
        [HideInInspector]
        public int m_curTmpHeader;
        // 已经走过的口
        private List<int> m_portCheck;
        // 滚球中的状态
        private int m_isRollBall;
        /// <summary>
        /// Per-frame distance for straight ball runs, copied from the RollBall in Rollball.
        /// </summary>
        private float m_rollLineSpeed;
        /// <summary>
        /// Radians added to m_rollCurAngle on each frame of an arc.
        /// </summary>
        private float m_rollCircleSpeed;
        /// <summary>
        /// Arc angle, running from 0 at the entry edge to π/2 at the exit edge.
        /// </summary>
        private float m_rollCurAngle;
        /// <summary>
        /// x is the entry port (-1 when the ball starts inside the piece) and y is the exit (0 =
        /// centre). The pair selects the arc corner, and y is reported to the board when the run
        /// ends.
        /// </summary>
        private Vector2 m_rollPoartInfo;
        /// <summary>
        /// Countdown shared by MoveBall and CircleBall that produces the periodic sound flag.
        /// </summary>
        private float m_rollBallSound;

        // 临时旋转的状态
        [HideInInspector]
        public int m_tmpRotateFactor;

        /// <summary>
        /// Caches GridInfo, so Rollball and CircleBall, which read m_gridInfo, need Start to have
        /// run first.
        /// </summary>
        void Start() {
            m_gridInfo = GetComponent<GridInfo>();
        }

        // 重置
        public void ResetMe()
        {
            // Restores the authored factor and clears m_isRollBall to 0, which stops any ball
            // animation in progress.
            m_tmpRotateFactor = m_orignRotateFactor;
            m_isRollBall = 0;
        }

        public bool IsMoveGrid() {
            return m_isMoveGrid;
        }

        /// <summary>
        /// direct uses the port numbering: 1 moves -y, 2 -x, 3 +y, 4 +x. The other axis is first
        /// snapped to the target, so the slide runs along a single axis.
        /// </summary>
        public void MoveToGrid(Vector3 pos, int direct) {
            if (m_isMoveGrid) {
                m_isMoveStateTmp = true;
                var pipePos = transform.localPosition;
                m_moveTarget = pos;
                Debug.Log("BaseGridTarget::moveToGrid from[" + pipePos.x + "," + pipePos.y + "] to[" + pos.x + "," + pos.y + "] direct:" + direct);
                if (direct == 1) {
                    m_cutMoveSpeed.x = 0.0f;
                    m_cutMoveSpeed.y = -m_moveSpeed;
                    pipePos.x = pos.x;
                    transform.localPosition = pipePos;
                } else if (direct == 2) {
                    m_cutMoveSpeed.x = -m_moveSpeed;
                    m_cutMoveSpeed.y = 0.0f;
                    pipePos.y = pos.y;
                    transform.localPosition = pipePos;
                } else if (direct == 3) {
                    m_cutMoveSpeed.x = 0.0f;
                    m_cutMoveSpeed.y = m_moveSpeed;
                    pipePos.x = pos.x;
                    transform.localPosition = pipePos;
                } else if (direct == 4) {
                    m_cutMoveSpeed.x = m_moveSpeed;
                    m_cutMoveSpeed.y = 0.0f;
                    pipePos.y = pos.y;
                    transform.localPosition = pipePos;
                }
            }
        }

        // 滚球开始
        public void Rollball(int fromPoart, RollBall rollBall) {
            // 检测需要走出去的口
            // 1 2 3 4顺时针
            int outPort;
            // outPort comes back as -1 for a closed entry, 0 for a stop at the centre, or a
            // rotated port code.
            var res = GetConnectInfo(fromPoart, out outPort);
            Debug.Log("BaseGridTarget::rollball fromPoart:" + fromPoart + " toPoart:" + outPort + " res:" + res);
            // A closed entry starts nothing, so m_isRollBall keeps its value and RollBallAction is
            // not called.
            if (res) {
                // Only positive codes are wrapped into 1..4, so 0 (centre) passes through
                // unchanged.
                if (outPort > 0) {
                    outPort = CheckPort(outPort);
                }
                
                m_rollLineSpeed = rollBall.m_rollLineSpeed;
                m_rollCircleSpeed = rollBall.m_rollCircleSpeed;
                var pipePos = transform.localPosition;
                // localScale.x is used for both axes.
                var gridScale = transform.localScale.x;
                // 从初始位置开始
                if (fromPoart == -1)
                {
                    // The ball starts at the centre and runs straight to the edge of the exit
                    // port, half a scaled cell away. For example, with a cell 100 wide, scale 0.8
                    // and exit 4, the target x is the centre plus 40.
                    if (outPort == 1)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = 0.0f;
                        m_cutMoveSpeed.y = -m_rollLineSpeed;
                        m_moveTarget = pipePos;
                        m_moveTarget.y -= m_gridInfo.m_gridSize.y * gridScale * 0.5f;
                        m_rollPoartInfo.x = -1;
                        m_rollPoartInfo.y = 1;
                    }
                    else if (outPort == 2)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = -m_rollLineSpeed;
                        m_cutMoveSpeed.y = 0.0f;
                        m_moveTarget = pipePos;
                        m_moveTarget.x -= m_gridInfo.m_gridSize.x * gridScale * 0.5f;
                        m_rollPoartInfo.x = -1;
                        m_rollPoartInfo.y = 2;
                    }
                    else if (outPort == 3)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = 0.0f;
                        m_cutMoveSpeed.y = m_rollLineSpeed;
                        m_moveTarget = pipePos;
                        m_moveTarget.y += m_gridInfo.m_gridSize.y * gridScale * 0.5f;
                        m_rollPoartInfo.x = -1;
                        m_rollPoartInfo.y = 3;
                    }
                    else if (outPort == 4)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = m_rollLineSpeed;
                        m_cutMoveSpeed.y = 0.0f;
                        m_moveTarget = pipePos;
                        m_moveTarget.x += m_gridInfo.m_gridSize.x * gridScale * 0.5f;
                        m_rollPoartInfo.x = -1;
                        m_rollPoartInfo.y = 4;
                    }
                }
                // 阶段一(1往2开始) 横向一侧口进球的情况
                else if (fromPoart == 1)
                {
                    // Entering at the -y edge, exits 2 and 4 use a quarter arc and exit 3 runs
                    // straight to the +y edge. Exit 0 runs +y only as far as the piece's centre,
                    // where the ball stops.
                    if (outPort == 2)
                    {
                        m_rollPoartInfo.x = 1;
                        m_rollPoartInfo.y = 2;
                        m_isRollBall = 2;
                        m_rollCurAngle = 0;
                    }
                    else if (outPort == 3)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = 0.0f;
                        m_cutMoveSpeed.y = m_rollLineSpeed;
                        m_moveTarget = pipePos;
                        m_moveTarget.y += m_gridInfo.m_gridSize.y * gridScale * 0.5f;
                        m_rollPoartInfo.x = 1;
                        m_rollPoartInfo.y = 3;
                    }
                    else if (outPort == 4)
                    {
                        m_rollPoartInfo.x = 1;
                        m_rollPoartInfo.y = 4;
                        m_isRollBall = 2;
                        m_rollCurAngle = 0;
                    }
                    else if (outPort == 0)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = 0.0f;
                        m_cutMoveSpeed.y = m_rollLineSpeed;
                        m_moveTarget = pipePos;
                        m_rollPoartInfo.x = 1;
                        m_rollPoartInfo.y = 0;
                    }
                }
                // 阶段一(2往3开始)
                else if (fromPoart == 2)
                {
                    // Entering at the -x edge: exits 1 and 3 arc, exit 4 runs straight to the +x
                    // edge, and exit 0 ends at the centre.
                    if (outPort == 1)
                    {
                        m_rollPoartInfo.x = 2;
                        m_rollPoartInfo.y = 1;
                        m_isRollBall = 2;
                        m_rollCurAngle = 0;
                    }
                    else if (outPort == 3)
                    {
                        m_rollPoartInfo.x = 2;
                        m_rollPoartInfo.y = 3;
                        m_isRollBall = 2;
                        m_rollCurAngle = 0;
                    }
                    else if (outPort == 4)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = m_rollLineSpeed;
                        m_cutMoveSpeed.y = 0.0f;
                        m_moveTarget = pipePos;
                        m_moveTarget.x += m_gridInfo.m_gridSize.x * gridScale * 0.5f;
                        m_rollPoartInfo.x = 2;
                        m_rollPoartInfo.y = 4;
                    }
                    else if (outPort == 0)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = m_rollLineSpeed;
                        m_cutMoveSpeed.y = 0.0f;
                        m_moveTarget = pipePos;
                        m_rollPoartInfo.x = 2;
                        m_rollPoartInfo.y = 0;
                    }
                }
                // 阶段一(3往4开始)
                else if (fromPoart == 3)
                {
                    // Entering at the +y edge: exits 2 and 4 arc, exit 1 runs down to the -y edge,
                    // and exit 0 ends at the centre.
                    if (outPort == 1)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = 0.0f;
                        m_cutMoveSpeed.y = -m_rollLineSpeed;
                        m_moveTarget = pipePos;
                        m_moveTarget.y -= m_gridInfo.m_gridSize.y * gridScale * 0.5f;
                        m_rollPoartInfo.x = 3;
                        m_rollPoartInfo.y = 1;
                    }
                    else if (outPort == 2)
                    {
                        m_rollPoartInfo.x = 3;
                        m_rollPoartInfo.y = 2;
                        m_isRollBall = 2;
                        m_rollCurAngle = 0;
                    }
                    else if (outPort == 4)
                    {
                        m_rollPoartInfo.x = 3;
                        m_rollPoartInfo.y = 4;
                        m_isRollBall = 2;
                        m_rollCurAngle = 0;
                    }
                    else if (outPort == 0)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = 0.0f;
                        m_cutMoveSpeed.y = -m_rollLineSpeed;
                        m_moveTarget = pipePos;
                        m_rollPoartInfo.x = 3;
                        m_rollPoartInfo.y = 0;
                    }
                }
                // 阶段一(4往1开始)
                else if (fromPoart == 4)
                {
                    // Entering at the +x edge: exits 1 and 3 arc, exit 2 runs to the -x edge, and
                    // exit 0 ends at the centre.
                    if (outPort == 1)
                    {
                        m_rollPoartInfo.x = 4;
                        m_rollPoartInfo.y = 1;
                        m_isRollBall = 2;
                        m_rollCurAngle = 0;
                    }
                    else if (outPort == 2)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = -m_rollLineSpeed;
                        m_cutMoveSpeed.y = 0.0f;
                        m_moveTarget = pipePos;
                        m_moveTarget.x -= m_gridInfo.m_gridSize.x * gridScale * 0.5f;
                        m_rollPoartInfo.x = 4;
                        m_rollPoartInfo.y = 2;
                    }
                    else if (outPort == 3)
                    {
                        m_rollPoartInfo.x = 4;
                        m_rollPoartInfo.y = 3;
                        m_isRollBall = 2;
                        m_rollCurAngle = 0;
                    }
                    else if (outPort == 0)
                    {
                        m_isRollBall = 1;
                        m_cutMoveSpeed.x = -m_rollLineSpeed;
                        m_cutMoveSpeed.y = 0.0f;
                        m_moveTarget = pipePos;
                        m_rollPoartInfo.x = 4;
                        m_rollPoartInfo.y = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Each step above 1 turns m_pipe 90° clockwise (negative z): 1 gives 0°, 2 gives -90°, 4
        /// gives -270°. Clockwise turns match the clockwise port numbering, and this is why
        /// GetConnectInfo adds factor - 1 to port numbers.
        /// </summary>
        public void ChangeRotateState(int stateFactor, bool playAnimation = true) {
            m_tmpRotateFactor = stateFactor;
            if (m_pipe) {
                m_pipe.transform.localRotation = Quaternion.Euler(0f, 0f, -90 * (stateFactor - 1));
            }
        }

        /// <summary>
        /// type selects the action. 1 resets the visited table, 2 asks whether a port was visited,
        /// 3 marks a port, and 6 reports whether any port is marked; any other type returns false.
        /// Type 1 must come first, because m_portCheck is created only there.
        /// </summary>
        public bool CheckInfo(int type, int checkport)
        {
            // 初始化一个空列表
            if (type == 1)
            {
                if (m_portCheck == null)
                {
                    m_portCheck = new List<int>();
                }
                m_portCheck.Clear();
                // Five slots, so ports 1..4 index the list directly and slot 0 stays at 0.
                for (var i = 0; i < 5; i++)
                {
                    m_portCheck.Add(0);
                }
            }
            // 检测是否有走过此口
            else if (type == 2)
            {
                // A negative port counts as not visited.
                if (checkport < 0)  return false;
                var portCheck = CheckPort(checkport);
                if (portCheck > 0 && portCheck < 5)
                {
                    return (m_portCheck[portCheck] > 0);
                }
            }
            // 添加检查信息
            else if (type == 3)
            {
                // A negative port is not recorded and returns true; a port that is marked falls
                // through and returns false.
                if (checkport < 0)  return true;
                var portCheck = CheckPort(checkport);
                if (portCheck > 0 && portCheck < 5)
                {
                    m_portCheck[portCheck] = 1;
                }
            }
            // 检测是否完整检查
            else if (type == 6)
            {
                // Scans every slot, including slot 0, and returns true at the first mark.
                for (var i = 0; i < m_portCheck.Count; i++)
                {
                    if (m_portCheck[i] > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps a port into 1..4: 5 gives 1, 6 gives 2, and 8 gives 0 and then 4. C# % keeps the
        /// sign of the dividend, so negative input stays negative (-1 gives -1); CheckInfo screens
        /// out negatives before calling.
        /// </summary>
        public int CheckPort(int port)
        {
            port = port % 4;
            if (port == 0)
            {
                port = 4;
            }
            return port;
        }

        public void Highlight(bool state) {
        }

        // 获取一个管子的链接关系
        public bool GetConnectInfo(int fromPort, out int outPort)
        {
            // -1 is the outPort whenever false is returned.
            int onePort = -1;
            // Rotation offset of 0..3 for factors 1..4.
            var tmpFactor = m_tmpRotateFactor - 1;
            // A PMHeard piece given -1 exits through the first open port, rotated by the current
            // factor.
            if (fromPort == -1 && m_gridType == GridType10211.PMHeard)
            {
                for (var i = 1; i < m_ports.Count; i++)
                {
                    if (m_ports[i] > 0)
                    {
                        onePort = m_ports[i] + tmpFactor;
                        onePort = CheckPort(onePort);
                        outPort = onePort;
                        return true;
                    }
                }
            }
            // Turns the entry back into the piece's unrotated frame. For example, entry 1 with
            // factor 3 gives 1 - 2 = -1, and adding 4 gives 3. One +4 is enough for entries 1..4
            // because the offset is at most 3.
            fromPort = fromPort - tmpFactor;
            if (fromPort < 1)
            {
                fromPort = fromPort + 4;
            }
            // The entry must index both lists and be open in m_ports.
            if (fromPort > 0 && fromPort < m_ports.Count && m_ports[fromPort] > 0)
            {
                if (fromPort > 0 && fromPort < m_portsConnect.Count)
                {
                    onePort = m_portsConnect[fromPort];
                    // Each digit of a multi-digit code gets the offset, so 23 with offset 1
                    // becomes 23 + 10 + 1 = 34. Digits are not wrapped here. A code of 0 is not
                    // shifted, so a stop at the centre still holds after rotation.
                    if (onePort > 100)
                    {
                        onePort = onePort + tmpFactor * 100 + tmpFactor * 10 + tmpFactor;
                    }
                    else if (onePort > 10)
                    {
                        onePort = onePort + tmpFactor * 10 + tmpFactor;
                    }
                    else if (onePort > 0)
                    {
                        onePort = onePort + tmpFactor;
                    }
                    outPort = onePort;
                    return true;
                }
            }
            outPort = onePort;
            return false;
        }

        /// <summary>
        /// m_isRollBall is 0 when idle, 1 for a straight run in MoveBall and 2 for a quarter arc in
        /// CircleBall. A slide and a ball run can both advance in the same frame while sharing
        /// m_cutMoveSpeed and m_moveTarget.
        /// </summary>
        void Update() {
            if (m_isMoveStateTmp) {
                MoveGrid();
            }
            if (m_isRollBall == 1) {
                MoveBall(Time.deltaTime);
            }
            if (m_isRollBall == 2) {
                CircleBall(Time.deltaTime);
            }
        }
        // 移动改编
        private void MoveGrid() {
            // Steps one axis by m_cutMoveSpeed and clamps to the target once it is reached or
            // passed. For example, y 0 with speed 30 and target 100 gives 30, 60, 90, then 120,
            // which is clamped to 100.
            var pipePos = transform.localPosition;
            if (Mathf.Approximately(m_cutMoveSpeed.x, 0.0f) && m_cutMoveSpeed.y > 0.0f) {
                pipePos.y += m_cutMoveSpeed.y;
                if (pipePos.y >= m_moveTarget.y) {
                    pipePos.y = m_moveTarget.y;
                    m_isMoveStateTmp = false;
                }
            } else if (Mathf.Approximately(m_cutMoveSpeed.x, 0.0f) && m_cutMoveSpeed.y < 0.0f) {
                pipePos.y += m_cutMoveSpeed.y;
                if (pipePos.y <= m_moveTarget.y) {
                    pipePos.y = m_moveTarget.y;
                    m_isMoveStateTmp = false;
                }
            } else if (m_cutMoveSpeed.x > 0.0f && Mathf.Approximately(m_cutMoveSpeed.y, 0.0f)) {
                pipePos.x += m_cutMoveSpeed.x;
                if (pipePos.x >= m_moveTarget.x) {
                    pipePos.x = m_moveTarget.x;
                    m_isMoveStateTmp = false;
                }
            } else if (m_cutMoveSpeed.x < 0.0f && Mathf.Approximately(m_cutMoveSpeed.y, 0.0f)) {
                pipePos.x += m_cutMoveSpeed.x;
                if (pipePos.x <= m_moveTarget.x) {
                    pipePos.x = m_moveTarget.x;
                    m_isMoveStateTmp = false;
                }
            } else {
                // A zero or diagonal speed ends the slide at once.
                m_isMoveStateTmp = false;
            }
            transform.localPosition = pipePos;
            // Every way of finishing, including the immediate stop, plays the "Grid" sound and, if
            // a board is linked, has it run CheckBoardState.
            if (!m_isMoveStateTmp) {
                Singleton<SoundManager>.instance.PlaySound("Grid");
                if (movePipeBoard) {
                    movePipeBoard.CheckBoardState();
                }
            }
        }

        // 移动球
        private void MoveBall(float dt)
        {
            // 具体的移动球处理逻辑
            var parent = transform.parent.GetComponent<MovePipeBoard>();
            // The board is looked up from the parent on each frame. If the board or its ball is
            // missing, the run does not advance and m_isRollBall stays set.
            if (parent == null) return;
            var rollBall = parent.m_rollBallGrid;
            if (rollBall == null) return;
            var ballPos = rollBall.transform.localPosition;
            // Same stepping as MoveGrid, applied to the board's ball. Exact zero tests work here
            // because Rollball sets the idle axis to a literal 0.
            if (m_cutMoveSpeed.x == 0.0f && m_cutMoveSpeed.y > 0.0f)
            {
                ballPos.y += m_cutMoveSpeed.y;
                if (ballPos.y >= m_moveTarget.y)
                {
                    ballPos.y = m_moveTarget.y;
                    m_isRollBall = 0;
                }
            }
            else if (m_cutMoveSpeed.x == 0.0f && m_cutMoveSpeed.y < 0.0f)
            {
                ballPos.y += m_cutMoveSpeed.y;
                if (ballPos.y <= m_moveTarget.y)
                {
                    ballPos.y = m_moveTarget.y;
                    m_isRollBall = 0;
                }
            }
            else if (m_cutMoveSpeed.x > 0.0f && m_cutMoveSpeed.y == 0)
            {
                ballPos.x += m_cutMoveSpeed.x;
                if (ballPos.x >= m_moveTarget.x)
                {
                    ballPos.x = m_moveTarget.x;
                    m_isRollBall = 0;
                }
            }
            else if (m_cutMoveSpeed.x < 0.0f && m_cutMoveSpeed.y == 0)
            {
                ballPos.x += m_cutMoveSpeed.x;
                if (ballPos.x <= m_moveTarget.x)
                {
                    ballPos.x = m_moveTarget.x;
                    m_isRollBall = 0;
                }
            }
            else
            {
                m_isRollBall = 0;
            }
            var isSound = false;
            // The flag is true only on the frame just after the countdown was reset to 0.5, so it
            // comes about every half second. The countdown starts at 0, so the first frame only
            // resets it.
            if (m_rollBallSound == 0.5f)
            {
                isSound = true;
            }
            m_rollBallSound -= dt;
            if (m_rollBallSound < 0.0f)
            {
                m_rollBallSound = 0.5f;
            }
            parent.MoveBall(ballPos, isSound);
            // Once the run is finished, the exit port from m_rollPoartInfo.y goes to the board's
            // RollBallAction.
            if (0 == m_isRollBall)
            {
                parent.RollBallAction( (int)m_rollPoartInfo.y );
            }
        }

        // 旋转球
        private void CircleBall(float dt)
        {
            // 具体的移动球处理逻辑
            var parent = transform.parent.GetComponent<MovePipeBoard>();
            if (parent == null) return;
            var rollBall = parent.m_rollBallGrid;
            if (rollBall == null) return;

            var pipePos = transform.localPosition;
            // The angle is clamped at π/2, and reaching that value ends the arc.
            m_rollCurAngle += m_rollCircleSpeed;
            if (m_rollCurAngle > Mathf.Deg2Rad * 90)
            {
                m_rollCurAngle = Mathf.Deg2Rad * 90;
                m_isRollBall = 0;
            }
            // 计算圆心位置
            float gridScale = transform.localScale.x;
            var gridSizeX = m_gridInfo.m_gridSize.x * gridScale;
            var gridSizeY = m_gridInfo.m_gridSize.y * gridScale;

            // The ball follows a quarter ellipse with half-cell radii, centred on the corner
            // between the two ports. For 1 to 2 with half sizes of 50, angle 0 puts it at (0, -50)
            // from the centre (port 1 edge), 45° at about (-14.6, -14.6), and 90° at (-50, 0)
            // (port 2 edge).
            var arc_x = gridSizeX * 0.5f * Mathf.Cos(m_rollCurAngle);
            var arc_y = gridSizeY * 0.5f * Mathf.Sin(m_rollCurAngle);

            var ballPos = rollBall.transform.localPosition;
            // The signs of each case pick the corner. The reverse pair swaps cos and sin, so the
            // arc always begins at the entry edge.
            if (m_rollPoartInfo.x == 1 && m_rollPoartInfo.y == 2)
            {
                ballPos.x = pipePos.x - gridSizeX * 0.5f + arc_x;
                ballPos.y = pipePos.y - gridSizeY * 0.5f + arc_y;
            }
            if (m_rollPoartInfo.x == 2 && m_rollPoartInfo.y == 1)
            {
                ballPos.x = pipePos.x - gridSizeX * 0.5f + arc_y;
                ballPos.y = pipePos.y - gridSizeY * 0.5f + arc_x;
            }
            if (m_rollPoartInfo.x == 1 && m_rollPoartInfo.y == 4)
            {
                ballPos.x = pipePos.x + gridSizeX * 0.5f - arc_x;
                ballPos.y = pipePos.y - gridSizeY * 0.5f + arc_y;
            }
            if (m_rollPoartInfo.x == 4 && m_rollPoartInfo.y == 1)
            {
                ballPos.x = pipePos.x + gridSizeX * 0.5f - arc_y;
                ballPos.y = pipePos.y - gridSizeY * 0.5f + arc_x;
            }
            if (m_rollPoartInfo.x == 2 && m_rollPoartInfo.y == 3)
            {
                ballPos.x = pipePos.x - gridSizeX * 0.5f + arc_y;
                ballPos.y = pipePos.y + gridSizeY * 0.5f - arc_x;
            }
            if (m_rollPoartInfo.x == 3 && m_rollPoartInfo.y == 2)
            {
                ballPos.x = pipePos.x - gridSizeX * 0.5f + arc_x;
                ballPos.y = pipePos.y + gridSizeY * 0.5f - arc_y;
            }
            if (m_rollPoartInfo.x == 4 && m_rollPoartInfo.y == 3)
            {
                ballPos.x = pipePos.x + gridSizeX * 0.5f - arc_y;
                ballPos.y = pipePos.y + gridSizeY * 0.5f - arc_x;
            }
            if (m_rollPoartInfo.x == 3 && m_rollPoartInfo.y == 4)
            {
                ballPos.x = pipePos.x + gridSizeX * 0.5f - arc_x;
                ballPos.y = pipePos.y + gridSizeY * 0.5f - arc_y;
            }

            // Same half-second sound countdown as in MoveBall.
            var isSound = false;
            if (m_rollBallSound == 0.5f)
            {
                isSound = true;
            }
            m_rollBallSound -= dt;
            if (m_rollBallSound < 0.0f)
            {
                m_rollBallSound = 0.5f;
            }
            parent.MoveBall(ballPos,isSound);
            if (0 == m_isRollBall)
            {
                parent.RollBallAction((int)m_rollPoartInfo.y);
            }
        }

        // 编辑器里摆放时候用到
        public void EditorRotatePipe() {
            Singleton<SoundManager>.instance.PlaySound("Grid");
            // Cycles the factor 1 → 2 → 3 → 4 → 1, since 4 % 4 + 1 = 1; a factor of 0 also becomes
            // 1.
            m_tmpRotateFactor = m_tmpRotateFactor % 4;
            m_tmpRotateFactor = m_tmpRotateFactor + 1;
            ChangeRotateState(m_tmpRotateFactor, false);
        }
    }
}
