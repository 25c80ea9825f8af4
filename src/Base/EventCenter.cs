/*
 * Keeps a static table from integer event codes to one combined delegate, so every handler added
 * under a code runs when that code is broadcast. AddListener checks the code through
 * OnListenerAdding and then combines the new handler in. RemoveListener checks through
 * OnListenerRemoving, subtracts the handler, and then lets OnListenerRemoved drop the code once no
 * handler remains. All handlers on one code must share one exact delegate type, and a mismatch
 * throws on add, on remove and on broadcast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Base
{
	/// <summary>
	/// Handler shapes for zero to five arguments.
	/// </summary>
	public delegate void CallBack();
	public delegate void CallBack<T>(T arg);
	public delegate void CallBack<T,X>(T arg1, X arg2);
	public delegate void CallBack<T,X,Y>(T arg1, X arg2, Y arg3);
	public delegate void CallBack<T, X, Y, Z>(T arg1, X arg2, Y arg3, Z arg4);
	public delegate void CallBack<T, X, Y, Z, W>(T arg1, X arg2, Y arg3, Z arg4, W arg5);

	/**
	* 事件中心：事件码 -> 委托 (与 ScriptOrderManager 相同的设计)
	* 同一事件码上的所有委托必须是同一类型
	*/
	public static class EventCenter
	{
		/// <summary>
		/// Each value is a multicast delegate whose invocation list holds every handler registered
		/// for that code.
		/// </summary>
		private static Dictionary<int, Delegate> m_EventTable = new Dictionary<int, Delegate>();

		/**
		* @brief
		*  检查添加监听类型
		* @param eventType   事件码
		* @param callBack    委托函数
		*/
		private static void OnListenerAdding(int eventType, Delegate callBack)
		{
			if (!m_EventTable.ContainsKey(eventType))
			{
				// A null placeholder lets the indexer below and the cast-and-combine in
				// AddListener run, because combining null with a handler yields just that handler.
				m_EventTable.Add(eventType, null);
			}

			Delegate d = m_EventTable[eventType];
			// The comparison is on exact types, so adding a CallBack<string> to a code that holds
			// CallBack<int> throws.
			if (d != null && d.GetType() != callBack.GetType())
			{
				throw new Exception(string.Format("尝试为事件{0}添加不同类型的委托，当前事件所对应的委托是{1}，要添加的委托类型为{2}", eventType, d.GetType(), callBack.GetType()));
			}
		}

		/**
		* @brief
		*  检查移除监听类型
		* @param eventType   事件码
		* @param callBack    委托函数
		*/
		private static void OnListenerRemoving(int eventType, Delegate callBack)
		{
			if (m_EventTable.ContainsKey(eventType))
			{
				Delegate d = m_EventTable[eventType];

				// The entry is null only when a placeholder was inserted but no handler was
				// combined in.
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

		// 最后一个委托移除后删除事件码
		private static void OnListenerRemoved(int eventType)
		{
			// Subtracting the last handler leaves null, and removing the key then makes a later
			// Broadcast on this code do nothing.
			if (m_EventTable[eventType] == null)
			{
				m_EventTable.Remove(eventType);
			}
		}

		// 无参
		public static void AddListener(int eventType, CallBack callBack)
		{
			OnListenerAdding(eventType, callBack);
			m_EventTable[eventType] = (CallBack)m_EventTable[eventType] + callBack;
		}

		// 一个参数
		public static void AddListener<T>(int eventType, CallBack<T> callBack)
		{
			OnListenerAdding(eventType, callBack);
			m_EventTable[eventType] = (CallBack<T>)m_EventTable[eventType] + callBack;
		}

		// 两个参数
		public static void AddListener<T, X>(int eventType, CallBack<T, X> callBack)
		{
			OnListenerAdding(eventType, callBack);
			m_EventTable[eventType] = (CallBack<T, X>)m_EventTable[eventType] + callBack;
		}

		// 无参
		public static void RemoveListener(int eventType, CallBack callBack)
		{
			OnListenerRemoving(eventType, callBack);
			// Subtracting a handler that was never added leaves the list unchanged.
			m_EventTable[eventType] = (CallBack)m_EventTable[eventType] - callBack;
			OnListenerRemoved(eventType);
		}

		// 一个参数
		public static void RemoveListener<T>(int eventType, CallBack<T> callBack)
		{
			OnListenerRemoving(eventType, callBack);
			m_EventTable[eventType] = (CallBack<T>)m_EventTable[eventType] - callBack;
			OnListenerRemoved(eventType);
		}

		// 两个参数
		public static void RemoveListener<T, X>(int eventType, CallBack<T, X> callBack)
		{
			OnListenerRemoving(eventType, callBack);
			m_EventTable[eventType] = (CallBack<T, X>)m_EventTable[eventType] - callBack;
			OnListenerRemoved(eventType);
		}

		/**
		* 广播事件：没有监听的事件码什么也不做，委托类型不同则抛出异常
		*/
		// 无参
		public static void Broadcast(int eventType)
		{
			Delegate d;
			// A code with no entry has no listeners, so the broadcast returns silently.
			if (m_EventTable.TryGetValue(eventType, out d))
			{
				// The as cast yields null for any other delegate type, for example Broadcast(code)
				// on a code that holds CallBack<int>, so that case throws.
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

		// 一个参数
		public static void Broadcast<T>(int eventType, T arg)
		{
			Delegate d;
			if (m_EventTable.TryGetValue(eventType, out d))
			{
				// T must match the registered type exactly, since CallBack<T> declares no
				// variance, so Broadcast<object> on a CallBack<string> code throws.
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

		// 两个参数
		public static void Broadcast<T, X>(int eventType, T arg1, X arg2)
		{
			Delegate d;
			if (m_EventTable.TryGetValue(eventType, out d))
			{
				CallBack<T, X> callBack = d as CallBack<T, X>;
				if (callBack != null)
				{
					callBack(arg1, arg2);
				}
				else
				{
					throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
				}
			}
		}
	}

}
