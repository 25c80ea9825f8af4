/*
 * Converts between a piece's grid position and its local position with a fixed offset, and keeps
 * the local position it had on Awake so it can be put back later. It also tests whether a touch
 * falls inside the piece. The hit box is stretched along the axis allowed by the HR component on
 * the same object, so IsTouch needs that component.
 */
using UnityEngine;

namespace Game.Proj.Game
{
    public class GridInfoHR : GridInfo
    {
        public Vector3 gridOffset;

        /// <summary>
        /// Set by BackOrignInfo, which Awake calls, so it holds the position from before any
        /// SetGridPos. SetOrignInfo writes it back.
        /// </summary>
        public Vector3 m_orignLocalPosition;

        private void Awake()
        {
            BackOrignInfo();
        }

        public void BackOrignInfo()
        {
            m_orignLocalPosition = transform.localPosition;
        }

        public void SetOrignInfo()
        {
            transform.localPosition = m_orignLocalPosition;
        }

        public override Vector3 GetGridPos()
        {
            // This is the inverse of SetGridPos. For example, with gridOffset (0.5, 0, 0), a local
            // position of (2.5, 1, 0) gives the grid position (2, 1, 0).
            Vector3 gridPos = transform.localPosition - gridOffset;

            Debug.Log("GridInfoHR GetGridPos......gridPos:" + gridPos);
            return gridPos;
        }

        public override void SetGridPos(Vector3 gridPos)
        {            
            Vector3 tmpPos = gridPos + gridOffset;
            Debug.Log("GridInfoHR SetGridPos......tmpPos:" + tmpPos);

            transform.localPosition = tmpPos;
        }

        // 判断自己是否被点击
        public override bool IsTouch(Vector3 touchPos)
        {
            bool flag = false;
            
            Vector3 scale = transform.localScale;
            HR hr = GetComponent<HR>();
            // touchPos is compared with localPosition, so it must be in the same local space. The
            // half-extent along the movement axis is multiplied by m_gridLength. For example, with
            // m_gridSize.x 1, scale 1 and length 3, a horizontal piece accepts |dx| < 1.5 and |dy|
            // < 0.5. Any other m_canMoveDirect value returns false.
            if (hr.m_canMoveDirect == 1)
			{
                if (Mathf.Abs(touchPos.x - transform.localPosition.x) < 0.5f * m_gridSize.x * scale.x * hr.m_gridLength &&
                    Mathf.Abs(touchPos.y - transform.localPosition.y) < 0.5f * m_gridSize.y * scale.y)
                {
                    flag = true;
                }
			}
            else if (hr.m_canMoveDirect == 2)
			{
                if (Mathf.Abs(touchPos.x - transform.localPosition.x) < 0.5f * m_gridSize.x * scale.x &&
                    Mathf.Abs(touchPos.y - transform.localPosition.y) < 0.5f * m_gridSize.y * scale.y * hr.m_gridLength )
                {
                    flag = true;
                }
            }

            return flag;
        }
    }
    
}
