/*
 * Holds a piece's grid type, grid index and rotation factor, and turns its own transform 90°
 * clockwise for each factor step above 1. EditorRotatePipe plays the "Grid" sound and cycles the
 * factor 1 → 2 → 3 → 4 → 1.
 */
using Game.Base;
using Game.Proj.Manager;

namespace Game.Proj.Game {
    using UnityEngine;

    public class MovePipeAnswer : MonoBehaviour {
        public GridType10211 m_gridType;

        public Vector2 gridIndex { get; set; }

        // 临时旋转的状态
        [HideInInspector]
        public int m_tmpRotateFactor;

        public void ChangeRotateState(int stateFactor, bool playAnimation = true) {
            m_tmpRotateFactor = stateFactor;
            transform.localRotation = Quaternion.Euler(0f, 0f, -90 * (stateFactor - 1));
        }

        // 编辑器里摆放时候用到
        public void EditorRotatePipe() {
            Singleton<SoundManager>.instance.PlaySound("Grid");
            m_tmpRotateFactor = m_tmpRotateFactor % 4;
            m_tmpRotateFactor = m_tmpRotateFactor + 1;
            ChangeRotateState(m_tmpRotateFactor, false);
        }
    }
}
