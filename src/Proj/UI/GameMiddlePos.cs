/*
 * Once at Start, reads the current game from DataManager and adjusts this screen for specific game
 * ids. It moves m_middleTran to a fixed local y, hides the hint button for three ids, and shows
 * the undo button for one id only. Ids not listed keep the prefab layout. Later changes to
 * currentGameInfomation are not picked up.
 */
using Game.Proj.Data;
using Game.Proj.Manager;
using UnityEngine;

namespace Game.Proj.UI
{
    // 探究首页的位置：探究首页 快速定位
    public class GameMiddlePos : MonoBehaviour
    {
        public Transform m_middleTran;
        public Transform m_buttomTran;
        public GameObject m_hintBtn;//hintBtn
        public GameObject m_resetBtn;//resetBtn
        public GameObject m_videoBtn;
        public GameObject m_undoBtn;//undo 按钮，默认是关闭的

        private void Start()
        {
            GameInfomation game_Infomation = DataManager.GetInstance().currentGameInfomation;
            // Without current game info, nothing is moved or toggled.
            if (game_Infomation != null)
            {
                Vector3 tranPost = Vector3.zero;
                // 设置回放按钮的位置
                if (m_middleTran)
                {
                    // Only y is replaced; x and z keep their prefab values. The y values are local
                    // units relative to the parent.
                    tranPost = m_middleTran.localPosition;
                    switch (game_Infomation.gameId)
                    {
                        case 10108://Emoji：回放要往下移
                        case 10109:
                        case 10110:
                        case 10111:
                            tranPost.y = 0;
                            break;
                        case 10003://雷达：回放要往下移
                            tranPost.y = 100;
                            break;
                        case 10004://35：回放要往下移
                            tranPost.y = 260;
                            break;
                        case 10101://凑数1
                            tranPost.y = 100;
                            break;
                        case 10104://滴答声：回放往上移
                            tranPost.y = 536;
                            break;
                        case 10213://回放往下移
                            tranPost.y = 500;
                            break;
                        case 10102://上下左右
                            tranPost.y = 265;
                            break;
                        case 10107://气球：下移
                            tranPost.y = 205;
                            break;
                        case 10206://马对号入座，下移
                            tranPost.y = 0;
                            break;
                        case 10207://赛车：下移
                            tranPost.y = 240;
                            break;
                        case 10212://木头人：下移
                            tranPost.y = 360;
                            break;
                        case 10305://节奏
                            tranPost.y = 0;
                            break;
                        case 10306://火焰大反弹
                            tranPost.y = 260;
                            break;
                        case 10106://npc&mrx:增加的蒙版容易误触，移动的下面一点
                            tranPost.y = 440;
                            break;
                        default:
                            break;
                    }
                    m_middleTran.localPosition = tranPost;
                }
                // The hint button is only ever hidden here, so for other ids its prefab state
                // stays as it is.
                switch (game_Infomation.gameId)
                {
                    case 10304://3d无极二线探究

                        m_hintBtn.SetActive(false);
                        break;
                    case 10305://节奏节拍的hintBtn
                        m_hintBtn.SetActive(false);
                        break;
                    case 10306://火焰大反弹的hintBtn
                        m_hintBtn.SetActive(false);
                        break;
                    default:
                        break;
                }

                if (m_undoBtn)//undo按钮
                {
                    // Forced off first, so the prefab state is ignored and only game 10204 ends
                    // with undo visible.
                    m_undoBtn.SetActive(false);
                    if (game_Infomation.gameId == 10204)
                    {
                        m_undoBtn.SetActive(true);
                    }
                }
            }
        }

    }
}
