/*
 * Each instance listens for EventAnimationGroup from Awake until OnDestroy, so it keeps reacting
 * while disabled. On each broadcast it plays the clip whose index matches the first equal entry in
 * animationGroup. The clip plays at once, or after delayTime through a coroutine.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;

namespace Game.Proj.UI
{
    /// <summary>
    /// Plays the named clip that matches an AnimationGroup broadcast on EventAnimationGroup;
    /// animationGroup and animationName are parallel lists that must be the same length.
    /// </summary>
    public class AnimationHelper : MonoBehaviour
    {
        public Animation animator;
        public List<AnimationGroup> animationGroup;
        public List<string> animationName;

        /// <summary>
        /// Milliseconds: 500 waits 0.5 s. Zero or negative plays at once.
        /// </summary>
        public int delayTime; // 延时执行动画

        private void Awake()
        {
            EventCenter.AddListener<AnimationGroup>((int)EventDefine.EventAnimationGroup, EventAnimationGroup);
        }

        private void Start()
        {
        }

        private void OnDestroy()
        {
            EventCenter.RemoveListener<AnimationGroup>((int)EventDefine.EventAnimationGroup, EventAnimationGroup);
        }

        public void EventAnimationGroup(AnimationGroup eventType)
        {
            if (animationGroup == null || animationName == null || animator == null)
            {
                Debug.LogWarning("animationGroup == null || animationName == null || animator == null");
                return;
            }
            if (animationGroup.Count != animationName.Count)
            {
                Debug.LogWarning("animationGroup.Count != animationName.Count");
                return;
            }
            if (delayTime > 0)
            {
                StartCoroutine(delayPlay(delayTime, eventType));
            }
            else
            {
                // Only the first matching entry plays, so later duplicates are ignored; a group
                // with no entry does nothing.
                for (int i = 0; i < animationGroup.Count; ++i)
                {
                    if (eventType == animationGroup[i])
                    {
                        animator.Play(animationName[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The lookup runs after the wait and uses the lists as they are at that moment.
        /// </summary>
        IEnumerator delayPlay(int time, AnimationGroup eventType)
        {
            // Converts milliseconds to seconds: 1000 gives 1 s.
            yield return new WaitForSeconds(time * 0.001f);
            for (int i = 0; i < animationGroup.Count; ++i)
            {
                if (eventType == animationGroup[i])
                {
                    animator.Play(animationName[i]);
                    break;
                }
            }
        }
    }
}
