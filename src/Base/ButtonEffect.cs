/*
 * Gives a press feedback effect to touchObject1. A press shrinks it by scaleOnTouch and stops the
 * first listed animation that is playing. A release restores the captured scale and replays that
 * animation. A cancel restores the scale only. The handlers share isTouch, downScale, isScaleDown
 * and stoppedAnimationName, so release and cancel rely on state that the press recorded earlier.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Base
{
    public class ButtonEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, ICancelHandler, IPointerClickHandler
    {
        /// <summary>
        /// Target of the scaling and the pausing; when it is null, press and release return without
        /// doing anything.
        /// </summary>
        public GameObject touchObject1;

        //动画名称队列
        public List<string> animationName;

        /// <summary>
        /// Set by a press and cleared only by a cancel; release and cancel act only while it is
        /// true.
        /// </summary>
        protected bool isTouch;
        public bool m_canTouch = true;
        /// <summary>
        /// Multiplies the captured scale, so a scale of (1,1,1) becomes (0.9,0.9,0.9) while the
        /// object is held.
        /// </summary>
        public float scaleOnTouch = 0.9f;

        /// <summary>
        /// Scale captured at press, so release and cancel restore it exactly instead of dividing by
        /// scaleOnTouch. A second finger's press while the object is still shrunk keeps it.
        /// </summary>
        private Vector3 downScale;
        /// <summary>
        /// True from the first press until release or cancel restores the scale, which stops a
        /// repeated press from capturing an already shrunk scale.
        /// </summary>
        private bool isScaleDown;

        /// <summary>
        /// Empty means no animation is waiting to be replayed on release.
        /// </summary>
        string stoppedAnimationName = "";

        #region IPointerDownHandler 接口实现
        public virtual void OnPointerDown( PointerEventData eventData )
        {
            if( m_canTouch == false )
            {
                return;
            }

            if ( touchObject1 == null )
            {
                return;
            }


            isTouch = true;

            // An inactive object is marked as touched but is neither scaled nor paused.
            if ( touchObject1.activeSelf == true )
            {
                if ( animationName != null && animationName.Count > 0 )
                {
                    Animation anim = touchObject1.GetComponent<Animation>();
                    if ( anim )
                    {
                        // The names are checked in list order, and at most one animation is
                        // stopped: the first one found playing.
                        for ( int i = 0; i < animationName.Count; i++ )
                        {
                            if ( anim.IsPlaying( animationName[i] ) == true )
                            {
                                stoppedAnimationName = animationName[i];
                                anim.Stop( stoppedAnimationName );
                                break;
                            }
                        }
                    }
                }

                if ( isScaleDown == false )
                {
                    downScale = touchObject1.transform.localScale;
                    isScaleDown = true;
                }
                Vector3 newScale = downScale * scaleOnTouch;
                touchObject1.transform.localScale = newScale;
            }
        }

        #endregion

        #region IPointerUpHandler 接口实现

        public virtual void OnPointerUp( PointerEventData eventData )
        {
            if( m_canTouch == false )
            {
                return;
            }

            if ( touchObject1 == null )
            {
                return;
            }

            // If the object was deactivated between press and release, it stays shrunk and
            // isScaleDown remains true.
            if ( isTouch == true && touchObject1.activeSelf == true )
            {
                if (stoppedAnimationName.Length > 0)
                {
                    Animation anim = touchObject1.GetComponent<Animation>();
                    if ( anim )
                    {
                        anim.Play(stoppedAnimationName);//播放之前所停止的动画
                    }
                    // Clearing the name stops the same animation from being replayed on a later
                    // release.
                    stoppedAnimationName = "";
                }
                touchObject1.transform.localScale = downScale;
                isScaleDown = false;
            }
        }

        #endregion
        #region ICancelHandler 接口的定义

        /// <summary>
        /// 可能在一些手机里出现触发该事件，手指按ui但未离开时触发该事件
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnCancel( BaseEventData eventData )
        {
            // The scale is restored here, but the stopped animation is not replayed; its name is
            // kept, so a later release replays it.
            if ( isTouch == true && touchObject1.activeSelf == true )
            {
                touchObject1.transform.localScale = downScale;
                isScaleDown = false;
            }

            isTouch = false;
        }

        #endregion

        #region IPointerClickHandler implementation
        /// <summary>
        /// Does nothing in this class; the click handling lives in overrides.
        /// </summary>
        public virtual void OnPointerClick( PointerEventData eventData )
        {
    
        }
        #endregion
    }
}
