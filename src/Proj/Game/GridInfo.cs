/*
 * Holds a grid cell's index and size, moves the cell, can remember the first position it was
 * given, and hit-tests a point against its scaled rectangle.
 */
using UnityEngine;

namespace Game.Proj.Game
{
    public class GridInfo : MonoBehaviour
    {
        public Vector2 m_gridSize;
        public Vector2 gridIndex = Vector2.zero;
        public bool m_backOrignPos = false;
        private bool m_hasBackPos = false;
        private Vector3 m_orignPos = Vector3.zero;

        public virtual Vector3 GetGridPos()
        {
            return this.transform.localPosition;
        }
        public virtual Vector3 GetOrignPos()
        {
            return this.m_orignPos;
        }

        /// <summary>
        /// The origin is captured only on the first call made while m_backOrignPos is set; until
        /// then GetOrignPos returns Vector3.zero.
        /// </summary>
        public virtual void SetGridPos(Vector3 gridPos)
        {
            this.transform.localPosition = gridPos;
            if(this.m_backOrignPos && !this.m_hasBackPos)
            {
                this.m_orignPos = gridPos;
                this.m_hasBackPos = true;
            }
        }

        /// <summary>
        /// touchPos must be in the same parent space as localPosition; the test is strict, so a
        /// size of (1,1) at scale 2 centred on 0 hits x 0.9 but not x 1.0.
        /// </summary>
        public virtual bool IsTouch(Vector3 touchPos)
        {
            bool touched = false;
            Vector3 myScale = this.transform.localScale;
            if(Mathf.Abs(touchPos.x - this.transform.localPosition.x) < 0.5f*m_gridSize.x*myScale.x && 
               Mathf.Abs(touchPos.y - this.transform.localPosition.y) < 0.5f*m_gridSize.y*myScale.y)
            {
                touched = true;
            }
            return touched;
        }
    }

}
