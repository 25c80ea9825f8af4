/*
 * Runs a timed level where the player memorizes and then answers subjects, leaving the empty
 * virtual hooks to subclasses. Start calls CheckIsHint, InitParam, CreateUI and ResetLayer in that
 * order; ResetLayer enters eTranEnter, and 0.8 seconds later TriggerWait and DelayEnd call
 * PrepareSubject and ReadyRemenber. Full sliders route to PrepareTimeOver or TimeOver, and
 * CheckLevelWin scores, saves and schedules the level-pass sequence. Awake subscribes three event
 * handlers, and OnDestroy removes the same three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Base;
using Game.Proj.UI;
using Game.Proj.Data;
using Game.Proj.Manager;
using UnityEngine;

namespace Game.Proj.Game
{
    public class GTimePlay : MonoBehaviour
    {
        protected GameTranLayerState gameState;
        /// <summary>
        /// Writes go through this property, so each new state, even a repeated one, is broadcast on
        /// EventShowOperLayer; assigning the gameState field directly skips the broadcast.
        /// </summary>
        protected GameTranLayerState m_gameState
        {
            get
            {
                return this.gameState;
            }
            set
            {
                this.gameState = value;
                EventCenter.Broadcast((int)EventDefine.EventShowOperLayer,value);
            }
        }
        public SlideTime m_answerSlideTime;
        public SlideTime m_prepareSlideTime;
        /// <summary>
        /// Sum of answer-slider times over the answered subjects, added to in CheckLevelWin and
        /// cleared by ResetLayer.
        /// </summary>
        protected float m_answerTotalTime = 0.0f;
        protected LevelTran m_levelInfo =null;
        protected int m_rightCount;
        protected bool m_isHint;

        protected virtual void Awake()
        {
            Debug.Log("GTimePlay....Awake");
            EventCenter.AddListener<SlideTime>((int)EventDefine.EventSlideToValue,this.SlideChange);
            EventCenter.AddListener((int)EventDefine.EventGameReset,this.ResetLayer);
            EventCenter.AddListener((int)EventDefine.EventGameHint,this.HintGame);
        }
        protected virtual void OnDestroy()
        {
            EventCenter.RemoveListener<SlideTime>((int)EventDefine.EventSlideToValue,this.SlideChange);
            EventCenter.RemoveListener((int)EventDefine.EventGameReset,this.ResetLayer);
            EventCenter.RemoveListener((int)EventDefine.EventGameHint,this.HintGame);
        }

        /// <summary>
        /// Every SlideTime broadcast arrives here; the sender is told apart by its GameObject name,
        /// and only a slider at its full value of 1.0 ends the memorize phase or the answer time.
        /// </summary>
        protected virtual void SlideChange(SlideTime slideTime)
        {
            if (String.Equals(slideTime.gameObject.name,"PrepareTime"))
            {
                if (slideTime.timeSlider.value >= 1.0f)
                {
                    Debug.Log("记忆时间到......准备答题......");
                    this.PrepareTimeOver();
                }
            }
            if (String.Equals(slideTime.gameObject.name,"AnswerTime"))
            {
                if (slideTime.timeSlider.value >= 1.0f)
                {
                    Debug.Log("答题时间到......答题失败......");
                    this.TimeOver();
                }
            }
        }

        /// <summary>
        /// CheckIsHint runs first so the InitParam and CreateUI overrides already see m_isHint, and
        /// ResetLayer runs last so the UI exists when the enter sequence starts.
        /// </summary>
        protected virtual void Start()
        {
            this.CheckIsHint();
            this.InitParam();
            this.CreateUI();
            this.ResetLayer();
        }

        /// <summary>
        /// Also the EventGameReset handler: clears the time sum and the right count, re-enters
        /// eTranEnter and broadcasts the GameEnter animation group.
        /// </summary>
        protected virtual void ResetLayer()
        {
            this.m_answerTotalTime = 0.0f;
            this.m_rightCount = 0;
            this.ShowOperLayerEnter(GameTranLayerState.eTranEnter);
            EventCenter.Broadcast<AnimationGroup>((int)EventDefine.EventAnimationGroup,AnimationGroup.GameEnter);
        }
        /// <summary>
        /// Waits the given seconds of scaled game time, then hands the tag, a GameTranLayerState
        /// cast to int, to DelayEnd.
        /// </summary>
        protected IEnumerator TriggerWait(float time,int tag)
        {
            yield return new WaitForSeconds(time);
            this.DelayEnd(tag);
        }

        /// <summary>
        /// Continues the state sequence after each delay: eTranEnter or eTranTimeWait starts a
        /// subject, while lose and level pass set a final state and wait another 0.5 seconds.
        /// </summary>
        protected virtual void DelayEnd(int tag)
        {
            switch(tag)
            {
            case (int)GameTranLayerState.eTranTimeWait :
            case (int)GameTranLayerState.eTranEnter :
                this.PrepareSubject();
                this.ReadyRemenber();
                break;
            case (int)GameTranLayerState.eTranGameLose :
                this.m_gameState = GameTranLayerState.eTranGameOver;
                // The tag sent back is eTranGameOver, which has no case in this switch, so only an
                // override reacts to it.
                this.StartCoroutine(this.TriggerWait(0.5f,(int)GameTranLayerState.eTranGameOver));
                break;
            case (int)GameTranLayerState.eTranLevelPass :
                //通关
                SoundManager.instance.PlaySound("New");
                this.m_gameState = GameTranLayerState.eTranGameLevelPass;
                this.StartCoroutine(this.TriggerWait(0.5f,(int)GameTranLayerState.eTranGameLevelPass));
                break;
            }
        }

        //初始化参数
        protected virtual void InitParam()
        {
        }
        //搭建UI图层
        protected virtual void CreateUI()
        {
        }

        protected virtual void ShowOperLayerEnter(GameTranLayerState gameTranLayerState)
        {
            if (gameTranLayerState == GameTranLayerState.eTranEnter)
            {
                this.m_gameState = gameTranLayerState;
                this.StartCoroutine(this.TriggerWait(0.8f,(int)GameTranLayerState.eTranEnter));
            }
        }

        protected virtual void PrepareSubject()
        {
        }

        protected virtual void ReadyRemenber()
        {
        }

        protected virtual void PrepareTimeOver()
        {
        }

        protected virtual void ReadyAnswer()
        {
        }

        protected virtual void TimeOver()
        {
        }

        /// <summary>
        /// Call once per answered subject, as each call adds the answer slider's current time.
        /// Stars come from the share of allowed time used: with playTime 10 and 3 subjects, a sum
        /// of 8 gives 8/30 ≈ 0.27 and 3 stars, and 15 gives 0.5 and 2 stars. A zero divisor gives
        /// Infinity or NaN, which both fall to 1 star.
        /// </summary>
        protected virtual bool CheckLevelWin()
        {
            this.m_answerTotalTime+=this.m_answerSlideTime.GetNowTime();
            if(m_rightCount >= m_levelInfo.subjectCount)
            {
                this.m_gameState = GameTranLayerState.eTranGameLevelPass;

                this.m_levelInfo.answerTime = (int)this.m_answerTotalTime;
                float levelstarVal = this.m_answerTotalTime*1.0f/(this.m_levelInfo.playTime*this.m_levelInfo.subjectCount);
                if(levelstarVal < 0.33f)
                {
                    this.m_levelInfo.star = 3;
                }
                else if(levelstarVal < 0.66f)
                {
                    this.m_levelInfo.star = 2;
                }
                else
                {
                    this.m_levelInfo.star = 1;
                }

                //保存数据
                GameSaveDataManager.DetailData detail = new GameSaveDataManager.DetailData();
                detail.levelId = DataManager.GetInstance().currentLevelIndex;
                detail.times = this.m_levelInfo.answerTime;
                detail.star = this.m_levelInfo.star;
                GameSaveDataManager.GetInstance().doLevelPassDetail(DataManager.GetInstance().currentGameChapter,detail,true);

                // After 0.5 seconds DelayEnd plays the pass sound and moves on to
                // eTranGameLevelPass.
                StartCoroutine(this.TriggerWait(0.5f,(int)GameTranLayerState.eTranLevelPass));
                this.m_answerSlideTime.StopTime(false);
                return true;
            }
            return false;
        }

        protected virtual void HintGame()
        {
            
        }

        /// <summary>
        /// Only the last two digits of the chapter id count, so chapter 101 or 201 on level 1 turns
        /// hints on, while chapter 102 does not.
        /// </summary>
        protected virtual void CheckIsHint()
        {
            this.m_isHint = false;
            int curChapterId = DataManager.GetInstance().currentGameChapter.chapterId;
            curChapterId = curChapterId%100;
            if(curChapterId == 1 && DataManager.GetInstance().currentLevelIndex == 1)
            {
                this.m_isHint = true;
            }
        }
    }

}
