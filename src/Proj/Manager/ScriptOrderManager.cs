/*
 * Runs registered callbacks in numbered stages: codes from 0 up are start stages, and 100 plus an
 * index are reset stages. Scripts register through AddStartMe and AddResetMe into a static table
 * shared by every instance. Start broadcasts start stages 0 to StartMeNumber-1 in order, then runs
 * the reset stages with true. A game-reset event runs the reset stages again with false. Each code
 * holds one delegate type, so its callbacks combine and fire as one multicast delegate.
 */
using System;
using System.Collections.Generic;
using Game.Base;
using UnityEngine;
using Game.Proj.UI;

namespace Game.Proj.Manager
{
    /**
    * 实体按功能类型的分次执行控制实现类
    */
    public class ScriptOrderManager : MonoBehaviour
    {
        /// <summary>
        /// Stages at or above this count never run from Start, even if callbacks are registered for
        /// them.
        /// </summary>
        [Header("Start使用的层数")]
        public int StartMeNumber = 6;

        [Header("Reset使用的层数")]
        public int ResetMeNumber = 6;

        [Header("是否按钮触发重置")]
        public bool TriggerReset = true;

        protected void Awake()
        {
            // Paired with the removal in OnDestroy, so a destroyed manager stops receiving
            // game-reset events.
            EventCenter.AddListener((int)EventDefine.EventGameReset, ResetScript);
        }

        protected void OnDestroy()
        {
            EventCenter.RemoveListener((int)EventDefine.EventGameReset, ResetScript);
        }

        public void Start()
        {
            // Stage i runs only after every callback of stage i-1 has returned. Codes with no
            // callbacks are skipped silently by Broadcast.
            for (int i = 0; i < StartMeNumber; ++i)
            {
                //调用
                Broadcast(i);
            }
            ResetMe(true);
        }

        public void ResetMe(bool startReset)
        {
            for (int i = 0; i < ResetMeNumber; ++i)
            {
                // The offset of 100 keeps reset codes apart from start indices below 100.
                Broadcast(100 + i, startReset);
            }
        }

        public void ResetScript()
        {
            ResetMe(false);
        }

        /// <summary>
        /// Being static, these registrations outlive any single manager. A code whose delegate
        /// becomes null is removed.
        /// </summary>
        private static Dictionary<int, Delegate> m_EventTable = new Dictionary<int, Delegate>();

        /**
          * @brief
          *  检查添加任务类型
          *  与任务相关的不同事件、应该使用各自不同的事件码
          * @param eventType   事件码
          * @param callBack    委托函数
          */
        private static void OnScriptAdding(int eventType, Delegate callBack)
        {
            // The code is entered with a null delegate first, so the cast-and-combine in AddScript
            // works on the first registration.
            if (!m_EventTable.ContainsKey(eventType))
            {
                m_EventTable.Add(eventType, null);
            }

            Delegate d = m_EventTable[eventType];
            // Mixing CallBack and CallBack<T> on one code would break the typed casts in AddScript
            // and Broadcast, so it throws here instead.
            if (d != null && d.GetType() != callBack.GetType())
            {
                throw new Exception(string.Format("尝试为事件{0}添加不同类型的委托，当前事件所对应的委托是{1}，要添加的委托类型为{2}", eventType, d.GetType(), callBack.GetType()));
            }
        }

        /**
        * @brief
        *  检查移除任务类型
        *  与任务相关的不同事件、应该使用各自不同的事件码
        * @param eventType   事件码
        * @param callBack    委托函数
        */
        private static void OnScriptRemoving(int eventType, Delegate callBack)
        {
            // Removing from an absent code, from an empty entry, or with a different delegate type
            // throws rather than doing nothing.
            if (m_EventTable.ContainsKey(eventType))
            {
                Delegate d = m_EventTable[eventType];

                if (d == null)
                {
                    throw new Exception(string.Format("移除监听错误：事件{0}没有对应的委托", eventType));
                }
                else if (d.GetType() != callBack.GetType())
                {
                    throw new Exception(string.Format("移除监听错误：尝试为事件{0}移除不同类型的委托，当前委托类型为{1}，要移除的委托类型为{2}",
                                                    eventType, d.GetType(), callBack.GetType()));
                }
            }
            else
            {
                throw new Exception(string.Format("移除监听错误：没有事件码{0}", eventType));
            }
        }

        private static void OnScriptRemoved(int eventType)
        {
            // Subtracting the last callback leaves null, and the code is then dropped, so
            // Broadcast skips it.
            if (m_EventTable[eventType] == null)
            {
                m_EventTable.Remove(eventType);
            }
        }

        // 无参
        private static void AddScript(int eventType, CallBack callBack)
        {
            OnScriptAdding(eventType, callBack);
            m_EventTable[eventType] = (CallBack)m_EventTable[eventType] + callBack;
        }

        // 有参
        private static void AddScript<T>(int eventType, CallBack<T> callBack)
        {
            OnScriptAdding(eventType, callBack);
            m_EventTable[eventType] = (CallBack<T>)m_EventTable[eventType] + callBack;
        }

        // 无参
        private static void RemoveScript(int eventType, CallBack callBack)
        {
            OnScriptRemoving(eventType, callBack);
            m_EventTable[eventType] = (CallBack)m_EventTable[eventType] - callBack;
            OnScriptRemoved(eventType);
        }

        // 有参
        private static void RemoveScript<T>(int eventType, CallBack<T> callBack)
        {
            OnScriptRemoving(eventType, callBack);
            m_EventTable[eventType] = (CallBack<T>)m_EventTable[eventType] - callBack;
            OnScriptRemoved(eventType);
        }

        // 无参
        public static void Broadcast(int eventType)
        {
            Delegate d;

            if (m_EventTable.TryGetValue(eventType, out d))
            {
                CallBack callBack = d as CallBack;
                if (callBack != null)
                {
                    callBack();
                }
                else
                {
                    throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
                }
            }
        }

        /**
        * 广播订阅事件
        */
        // 有参
        public static void Broadcast<T>(int eventType, T arg)
        {
            Delegate d;
            if (m_EventTable.TryGetValue(eventType, out d))
            {
                // ResetMe broadcasts a bool, so reset callbacks registered with any T other than
                // bool fail this cast and throw.
                CallBack<T> callBack = d as CallBack<T>;
                if (callBack != null)
                {
                    callBack(arg);
                }
                else
                {
                    throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
                }
            }
        }

        /// <summary>
        /// orderIndex is used as the raw code, so values of 100 or more land in the reset range.
        /// </summary>
        public static void AddStartMe(int orderIndex, CallBack callBack)
        {
            AddScript(orderIndex, callBack);
        }

        /**
        * reset
        */
        public static void AddResetMe<T>(int orderIndex, CallBack<T> callBack)
        {
            AddScript(100 + orderIndex, callBack);
        }

        /**
        * 使用订阅者模式，移除订阅事件
        */
        public static void RemoveStartMe(int orderIndex, CallBack callBack)
        {
            RemoveScript(orderIndex, callBack);
        }

        /**
        * removeobserver
        */
        public static void RemoveResetMe<T>(int orderIndex, CallBack<T> callBack)
        {
            RemoveScript(100 + orderIndex, callBack);
        }
    }
}
