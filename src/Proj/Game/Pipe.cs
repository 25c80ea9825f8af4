/*
 * Drives one rotatable pipe tile on a puzzle grid. Each tap advances a rotation step from 1 to 4
 * and plays the matching turn animation. Once that animation ends, a grid click event carrying the
 * tile's GridInfo is broadcast. GetConnectInfo turns an entry side into exit sides for the current
 * rotation. CheckInfo keeps a list of per-side marks that must be reset with type 1 before marks
 * are set or read, and Highlight picks sprites from those marks. The editor part rotates the tile
 * instantly and never triggers the click event.
 */
using System.Collections.Generic;
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.UI;
using UnityEngine;

namespace Game.Proj.Game
{
    /// <summary>
    /// 控制Pipe的类
    /// </summary>
    [RequireComponent(typeof(GridInfo))]
    [RequireComponent(typeof(Animation))]
    public partial class Pipe : MonoBehaviour
    {
        /// <summary>
        /// grid类型
        /// </summary>
        public GridType10208 m_gridType;

        /// <summary>
        /// 0:无连接
        /// 1:滑口
        /// 2:开口
        /// 3:老鼠口
        /// 4:离子口
        /// </summary>
        public List<int> m_ports;
        /// <summary>
        /// Indexed by unrotated side 1 to 4; each entry packs one or more exit sides as decimal
        /// digits, for example 24 for sides 2 and 4, which GetConnectInfo shifts by the current
        /// rotation.
        /// </summary>
        public List<int> m_portsConnect;

        /// <summary>
        /// griddata
        /// </summary>
        private GridInfo m_gridInfo;
        private Animation m_animation;
        /// <summary>
        /// Rotation step that ResetMe restores; step n is drawn at -90*(n-1) degrees about z, so
        /// step 3 is -180.
        /// </summary>
        public int m_orignRotateFactor = 1;
        /// <summary>
        /// Current rotation step, read by GetConnectInfo and HightTwoBlend; Press and
        /// EditorRotatePipe cycle it 1, 2, 3, 4, 1.
        /// </summary>
        public int m_tmpRotateFactor = 0;

        /// <summary>
        /// 连接状态
        /// </summary>
        private bool m_needCheck = false;
        /// <summary>
        /// Five flags where index 0 is unused and indexes 1 to 4 mark sides; it stays null until
        /// CheckInfo is called with type 1, and HightTwoBlend and CheckInfo type 6 rely on that
        /// call.
        /// </summary>
        private List<int> m_portCheck;

        [HideInInspector]
        public int m_curTmpHeader;

        //高亮和非高亮的图片
        public Sprite m_hightLight;
        /// <summary>
        /// Highlight swaps between these two sprites; for the TBend type the same pair is applied
        /// separately to this object's renderer and its first child's.
        /// </summary>
        public Sprite m_normalSprite;
        /// <summary>
        /// Caches the components used by Update, Press and ChangeRotateState, so those rely on
        /// Start having run first.
        /// </summary>
        private void Start()
        {
            Debug.Log("Pipe......");
            m_gridInfo = GetComponent<GridInfo>();
            m_animation = GetComponent<Animation>();
            Debug.Log("Pipe......111111");
        }

        private void Update()
        {
            // Set by Press; the event waits until the turn animation stops, so listeners see the
            // tile in its final orientation.
            if(m_needCheck)
            {
                if(!m_animation.isPlaying)
                {
                    EventCenter.Broadcast<GridInfo>((int)EventDefine.EventGridClick, m_gridInfo);
                    m_needCheck = false;
                }
            }
        }

        /// <summary>
        /// 重置方法
        /// </summary>
        public void ResetMe()
        {
            m_tmpRotateFactor = m_orignRotateFactor;
            // The tile snaps back without animation, a turn still playing is stopped (the
            // component is fetched, as ResetMe may run before Start), and the check flag is
            // cleared so no stale check fires afterwards.
            GetComponent<Animation>().Stop();
            ChangeRotateState(m_orignRotateFactor,false);
            m_needCheck = false;
        }

        /// <summary>
        /// 点击方法
        /// </summary>
        public void Press()
        {
            if(m_animation.isPlaying)
            {
                m_animation.Stop();
            }
            SoundManager.instance.PlaySound("Grid");
            // Wraps before incrementing: 4 becomes 0 then 1, and 2 becomes 3, so the step always
            // stays within 1 to 4.
            m_tmpRotateFactor %= 4;
            m_tmpRotateFactor++;
            ChangeRotateState(m_tmpRotateFactor);
            // Arms Update to broadcast once this turn's animation ends; another tap before then
            // re-arms it for the newer turn.
            m_needCheck = true;
        }

        /// <summary>
        /// 改变状态的方法
        /// </summary>
        public void ChangeRotateState(int stateFactor,bool playAnimation = true)
        {
            // The step is stored before the visual change either way; with animation the clip
            // named PipeRotate followed by the step, for example PipeRotate2, is played.
            m_tmpRotateFactor = stateFactor;
            if(playAnimation)
            {
                var stateString = "PipeRotate";
                stateString += stateFactor.ToString();
                m_animation.Play(stateString);
            }
            else
            {
                // Step 1 is unrotated and each further step adds another -90 degrees about z, so
                // step 4 gives -270.
                transform.localRotation = Quaternion.Euler(0,0,-90 * (stateFactor - 1));
            }
        }

        #region 连接组件
        /// <summary>
        /// （开放接口）检查链接信息
        /// </summary>
        public bool CheckInfo(int type,int checkport)
        {
            // The type selects the operation: 1 resets the marks, 2 reads a side, 3 marks a side
            // and 6 asks whether any side is marked; any other type returns false.
            if(type == 1) //Reset
            {
                if(m_portCheck == null)
                {
                    m_portCheck = new List<int>();
                }
                m_portCheck.Clear();
                for(int i = 0;i < 5;i++)
                {
                    m_portCheck.Add(0);
                }
            }
            else if(type == 2) //Get info
            {
                // Sides pass through CheckPort, so 5 reads side 1 and 0 reads side 4; negative
                // values are rejected first because the C# remainder keeps their sign.
                if(checkport < 0)
                {
                    return false;
                }
                int port = CheckPort(checkport);
                if(port > 0 && port < 5)
                {
                    return m_portCheck[port] > 0;
                }
            }
            else if(type == 3) //Flicker Set
            {
                // A negative side is answered with true and nothing is marked.
                if(checkport < 0)
                {
                    return true;
                }
                int port = CheckPort(checkport);
                if(port > 0 && port < 5)
                {
                    m_portCheck[port] = 1;
                }
            }
            else if(type == 6) //Are we connect? RETURN
            {
                for(int i = 0;i < m_portCheck.Count;i++)
                {
                    if(m_portCheck[i] > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// [开放接口] 获取下一个节点的信息
        /// </summary>
        public bool GetConnectInfo(int fromPort,out int outPort)
        {
            int retPort = -1;
            // Rotation offset from 0 to 3 that converts between the tile's unrotated sides and the
            // sides it faces now.
            int rotateFix = m_tmpRotateFactor - 1;
            if(fromPort == -1)
            {
                // A header tile starts a trace: the first positive value in m_ports from index 1
                // is offset by the rotation and wrapped, so value 2 at step 3 gives side 4.
                if(IsHeader())
                {
                    for(int i = 1;i < m_ports.Count;i++)
                    {
                        //检查主管道
                        if(m_ports[i] > 0)
                        {
                            retPort = m_ports[i] + rotateFix;
                            retPort = CheckPort(retPort);
                            outPort = retPort;
                            return true;
                        }
                    }
                }
            }
            // Converts the entry side into an unrotated side by subtracting the offset and adding
            // 4 when it falls below 1, so entry 1 at step 3 gives 1-2+4 = 3.
            fromPort -= rotateFix;
            if(fromPort < 1)
            {
                fromPort += 4;
            }
            // The entry must be an open side of the tile before its exit list is read; otherwise
            // outPort is -1 and the result is false.
            if(fromPort > 0 && fromPort < m_ports.Count)
            {
                if(m_ports[fromPort] > 0)
                {
                    //可寻址
                    if(fromPort > 0 && fromPort < m_portsConnect.Count)
                    {
                        // Every digit of the packed exit value is shifted by the offset, so 24 at
                        // step 2 becomes 24+10+1 = 35; the digits are not wrapped back into 1 to 4
                        // here.
                        retPort = m_portsConnect[fromPort];
                        //十位数与百位数的旋转修正
                        //旋转修正
                        if(retPort > 100)
                        {

                            //两位数修正
                            //个位数修正
                            retPort = retPort + rotateFix * 100 + rotateFix * 10 + rotateFix;
                        }
                        else if(retPort > 10)
                        {
                            //两位数修正
                            //个位数修正
                            retPort = retPort + rotateFix * 10 + rotateFix;
                        }
                        else if(retPort > 0)
                        {
                            retPort += rotateFix;
                        }
                        outPort = retPort;
                        return true;
                    }
                }
            }
            outPort = retPort;
            return false;
        }

        /// <summary>
        /// 高亮显示
        /// </summary>
        public void Highlight(bool state)
        {
            // For TBend tiles the two sprite parts are chosen from the side marks, not from the
            // state argument.
            if(m_gridType == GridType10208.TBend)
            {
                HightTwoBlend(state);
                return;
            }
            if(state)
            {
                transform.GetComponent<SpriteRenderer>().sprite = m_hightLight;
            }
            else
            {
                transform.GetComponent<SpriteRenderer>().sprite = m_normalSprite;
            }
        }

        private void HightTwoBlend(bool state)
        {
            int num = 0; //判断有几个可以连接
            // Counts the marked sides, which needs m_portCheck to exist, so CheckInfo type 1 must
            // have run before.
            for(int i = 0;i < m_portCheck.Count;i++)
            {
                if(m_portCheck[i] > 0)
                {
                    ++num;
                }
            }
            if(num == 0)
            {
                ChangeStateTwoBlend(100);
                return;
            }
            if(num == 4)
            {
                ChangeStateTwoBlend(101);
                return;
            }
            // With two marks, the pair and the rotation step choose the part: sides 1 and 2 light
            // the head at step 1 and the body at step 3. A pair that doesn't match the step, or
            // two opposite sides, leaves both sprites unchanged.
            if(num == 2)
            {
                //1,2
                if(m_portCheck[1] > 0 && m_portCheck[2] > 0)
                {
                    if(m_tmpRotateFactor == 1)
                    {
                        ChangeStateTwoBlend(102);
                    }
                    if(m_tmpRotateFactor == 3)
                    {
                        ChangeStateTwoBlend(103);
                    }
                }
                //3,4
                if(m_portCheck[3] > 0 && m_portCheck[4] > 0)
                {
                    if(m_tmpRotateFactor == 1)
                    {
                        ChangeStateTwoBlend(103);
                    }
                    if(m_tmpRotateFactor == 3)
                    {
                        ChangeStateTwoBlend(102);
                    }
                }
                //2,3
                if(m_portCheck[2] > 0 && m_portCheck[3] > 0)
                {
                    if(m_tmpRotateFactor == 2)
                    {
                        ChangeStateTwoBlend(102);
                    }
                    if(m_tmpRotateFactor == 4)
                    {
                        ChangeStateTwoBlend(103);
                    }

                }
                //1,4
                if(m_portCheck[1] > 0 && m_portCheck[4] > 0)
                {
                    if(m_tmpRotateFactor == 2)
                    {
                        ChangeStateTwoBlend(103);
                    }
                    if(m_tmpRotateFactor == 4)
                    {
                        ChangeStateTwoBlend(102);
                    }
                }
            }
            else
            {
                // One or three marked sides count as no highlight.
                ChangeStateTwoBlend(100);
            }
        }

        private void ChangeStateTwoBlend(int stateValue)
        {
            //100 无高亮
            //101 全高亮
            //102 head sprite 高亮
            //103 body sprite 高亮
            SpriteRenderer partHead = transform.GetComponent<SpriteRenderer>();
            // The head is this object's renderer and the body is the first child's, so a TBend
            // tile needs a SpriteRenderer on child 0; values other than 100 to 103 change nothing.
            SpriteRenderer partBody = transform.GetChild(0).GetComponent<SpriteRenderer>();
            if(stateValue == 100)
            {
                partHead.sprite = m_normalSprite;
                partBody.sprite = m_normalSprite;
                return;
            }
            if(stateValue == 101)
            {
                partHead.sprite = m_hightLight;
                partBody.sprite = m_hightLight;
                return;
            }
            if(stateValue == 102)
            {
                partHead.sprite = m_hightLight;
                partBody.sprite = m_normalSprite;
                return;
            }
            if(stateValue == 103)
            {
                partHead.sprite = m_normalSprite;
                partBody.sprite = m_hightLight;
                return;
            }
        }
        #endregion

        /// <summary>
        /// 检查端口0,5
        /// </summary>
        public int CheckPort(int port)
        {
            // Maps non-negative sides into 1 to 4: 5 gives 1, 8 gives 4 and 0 gives 4; -1 stays -1
            // because the C# remainder keeps the sign.
            port %= 4;
            if(port == 0)
            {
                port = 4;
            }
            return port;
        }

        /// <summary>
        /// Virtual, so a subclass can override which tiles start a trace; here only the Heard grid
        /// type does.
        /// </summary>
        protected virtual bool IsHeader()
        {
            return m_gridType == GridType10208.Heard;
        }
    }

    /// <summary>
    /// Edit
    /// </summary>
    public partial class Pipe : MonoBehaviour
    {
        /// <summary>
        /// 旋转管道
        /// </summary>
        public void EditorRotatePipe()
        {
            // Same cycle as Press, but the tile snaps instantly and m_needCheck stays unset, so no
            // grid click event follows.
            if(m_animation.isPlaying)
            {
                m_animation.Stop();
            }
            SoundManager.instance.PlaySound("Grid");
            m_tmpRotateFactor %= 4;
            m_tmpRotateFactor++;
            ChangeRotateState(m_tmpRotateFactor,false);
        }

        /// <summary>
        /// 检查端口0,5
        /// </summary>
        public int CheckRotateFactor(int rotateFactor)
        {
            // Wraps a rotation step into 1 to 4 just like CheckPort, so 6 gives 2 and 4 stays 4.
            rotateFactor %= 4;
            if(rotateFactor == 0)
            {
                rotateFactor = 4;
            }
            return rotateFactor;
        }
    }
}
