/*
 * Unity component that keeps one piece's grid type, line and circle speeds, current angle and grid
 * index, and plays the "Connect" sound through the SoundManager singleton.
 */
using Game.Base;
using Game.Proj.Manager;
using UnityEngine;

namespace Game.Proj.Game
{
    public class RollBall : MonoBehaviour
    {
        public GridType10211 m_gridType;

        public float m_rollLineSpeed;

        public float m_rollCircleSpeed;

        public float m_rollCurAngle = 0f;

        public Vector2 gridIndex { get; set; }

        private int m_isRollBall = 0;

        // 播放音效
        public void PlayGridSound()
        {
            Singleton<SoundManager>.instance.PlaySound("Connect");
        }
    }
}
