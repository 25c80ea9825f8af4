/*
 * Holds one piece's settings: its type, movement axis, length and whether it may leave the board.
 * It also holds two bookkeeping fields that ResetMe and other code use. RunOut builds a legacy
 * animation clip at runtime that slides a removable piece along local x to 6. ResetMe restores the
 * position saved by GridInfoHR and clears the bookkeeping flag.
 */
using UnityEngine;
using Game.Base;
using Game.Proj.Manager;

namespace Game.Proj.Game
{
    [RequireComponent(typeof(GridInfo))]
    public class HR : MonoBehaviour
    {        
        //  格子类型        
        public GridType10209 m_gridType;
        //  可以移动的方向 1 横向，2 纵向
        public int m_canMoveDirect;
        // 格子的长度 2,3,4
        public int m_gridLength;
        //  是否可以被移除
        public bool m_isOutGrid;

        public int m_gridVectorIndex;

        /// <summary>
        /// ResetMe sets this back to false.
        /// </summary>
        public bool m_isAddToGridVector;

        private void Start()
        {
            
        }

        public void RunOut()
        {
            // Pieces that are not removable, or that have no Animation component, do nothing here.
            if (m_isOutGrid)
            {
                Animation animation = GetComponent<Animation>();
                if (animation)
                {
                    animation.wrapMode = WrapMode.Default;
                    AnimationClip clip = animation.GetClip("runout");
                    // The clip is created once and found again by name on later calls. It is
                    // marked legacy because the Animation component plays only legacy clips.
                    if (clip == null)
                    {
                        clip = new AnimationClip();
                        clip.name = "runout";
                        clip.legacy = true;
						clip.wrapMode = WrapMode.Default;
                        animation.AddClip(clip, clip.name);
                    }

                    // Removes the curves from the previous run, so the new curves start from the
                    // piece's current position.
                    clip.ClearCurves();

                    // time = distance / speed
                    // x:[0-6]
                    float endTime = 0.4f * (6f - transform.localPosition.x) / 7.72f;
                    // The duration grows with the distance left to x = 6. For example, starting
                    // from x = 2 gives endTime = 0.4 × 4 / 7.72 ≈ 0.207 s. The y and z curves keep
                    // their current values, so only x moves.
                    AnimationCurve curveX = AnimationCurve.Linear(0f, transform.localPosition.x, endTime, 6f);
                    AnimationCurve curveY = AnimationCurve.Linear(0f, transform.localPosition.y, endTime, transform.localPosition.y);
                    AnimationCurve curveZ = AnimationCurve.Linear(0f, transform.localPosition.z, endTime, transform.localPosition.z);

                    // The empty path makes the curves target this object's own Transform.
                    clip.SetCurve("", typeof(Transform), "localPosition.x", curveX);
                    clip.SetCurve("", typeof(Transform), "localPosition.y", curveY);
                    clip.SetCurve("", typeof(Transform), "localPosition.z", curveZ);

                    animation.Play("runout");
                }
            }
        }

        public void PlayGridSound()
        {
            SoundManager.instance.PlaySound("Grid");
        }

        public void ResetMe()
        {
            // RequireComponent only guarantees the GridInfo base type, so GridInfoHR may be
            // missing. In that case the position is not restored, but the flag is still cleared.
            GridInfoHR gridInfoHR = GetComponent<GridInfoHR>();
            if (gridInfoHR)
            {
                gridInfoHR.SetOrignInfo();
            }
            m_isAddToGridVector = false;
        }
    }
}
