/*
 * Turns each frame's mouse buttons or, when no mouse is present, its touches into pressed, dragged
 * and released events. Each mouse button or finger has one PointerActionInfo that every listener
 * of its gesture sees. Press resets that info, then Drag and Release move it through Move, which
 * builds up totalMovement. Mouse and touch never mix within a frame. Disabling drops all held
 * state, so input after re-enabling starts from a fresh press.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Base
{
	/* 输入控制: 每帧读取鼠标(有鼠标时)或触碰, 发出按下/拖动/抬起事件 */
	public class InputController : Singleton<InputController>
	{
		/// <summary>
		/// totalMovement is the summed length of each move since the press, and it must pass this
		/// before isDrag turns true. A mouse moving 2 then 2 pixels turns it true on the second
		/// move, since 4 &gt; 3.
		/// </summary>
		public float dragThresholdMouse = 3f;   // 鼠标滑动阈值(像素)
		public float dragThresholdTouch = 5f;   // 触碰滑动阈值(像素)

		public event Action<PointerActionInfo> pressed, dragged, released;

		/// <summary>
		/// Holds one info per mouse button, reused across gestures, and the index equals the Input
		/// button id.
		/// </summary>
		private MouseButtonInfo[] m_mouseInfo;                                      // 鼠标按键 0..2
		private Dictionary<int, TouchInfo> m_touchInfo = new Dictionary<int, TouchInfo>(); // fingerId -> 手指

		protected override void Awake()
		{
			base.Awake();
			// The object is kept across scene loads only when the base Awake left isDestory false.
			if (!isDestory)
			{
				DontDestroyOnLoad(this);
			}
			m_mouseInfo = new MouseButtonInfo[3];
			for (int i = 0; i < m_mouseInfo.Length; ++i)
			{
				m_mouseInfo[i] = new MouseButtonInfo();
				m_mouseInfo[i].mouseButtonId = i;
			}
		}

		// 关闭时放下所有指针, 再次打开时从新的按下开始
		void OnDisable()
		{
			if (m_mouseInfo != null)
			{
				for (int i = 0; i < m_mouseInfo.Length; ++i)
					m_mouseInfo[i].isDown = false;
			}
			m_touchInfo.Clear();
		}

		void Update()
		{
			if (Input.mousePresent)
			{
				Vector3 mouse = Input.mousePosition;
				Vector2 pos = new Vector2(mouse.x, mouse.y);
				for (int i = 0; i < m_mouseInfo.Length; ++i)
				{
					MouseButtonInfo info = m_mouseInfo[i];
					// A drag needs isDown, which only a press seen here sets, so a button already
					// held when input starts sends no events until it is pressed again.
					if (Input.GetMouseButtonDown(i))
					{
						info.isDown = true;
						Press(info, pos);
					}
					else if (info.isDown && Input.GetMouseButton(i))
					{
						Drag(info, pos, dragThresholdMouse);
					}
					// Checked apart from the press, so a press and a release in the same frame
					// both fire, press first.
					if (info.isDown && Input.GetMouseButtonUp(i))
					{
						info.isDown = false;
						Release(info, pos);
					}
				}
			}
			else
			{
				for (int i = 0; i < Input.touchCount; ++i)
				{
					Touch touch = Input.GetTouch(i);
					TouchInfo info;
					if (touch.phase == TouchPhase.Began)
					{
						// Each Began gets a fresh info, replacing any info left under that
						// fingerId.
						info = new TouchInfo();
						info.touchId = touch.fingerId;
						m_touchInfo[touch.fingerId] = info;
						Press(info, touch.position);
					}
					else if (m_touchInfo.TryGetValue(touch.fingerId, out info))
					{
						// Touches whose Began was not seen have no entry and are ignored. Ended
						// and Canceled both release the finger and forget it.
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						{
							m_touchInfo.Remove(touch.fingerId);
							Release(info, touch.position);
						}
						else
						{
							// Moved and Stationary both come here, and Drag drops unchanged
							// positions, so a still finger sends nothing.
							Drag(info, touch.position, dragThresholdTouch);
						}
					}
				}
			}
		}

		// 按下
		private void Press(PointerActionInfo info, Vector2 pos)
		{
			info.startPosition = info.currentPosition = info.previousPosition = pos;
			info.startTime = Time.time;
			info.totalMovement = 0;
			info.delta = Vector2.zero;
			info.flickVelocity = Vector2.zero;
			info.isDrag = false;
			info.isHold = true;
			info.wasHold = false;
			// Decided once at the press and kept for the whole gesture.
			info.startedOverUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
			if (pressed != null)
				pressed(info);
		}

		// 按住并移动
		private void Drag(PointerActionInfo info, Vector2 pos, float threshold)
		{
			if (pos == info.currentPosition)
				return;
			Move(info, pos);
			if (info.totalMovement > threshold)
				info.isDrag = true;
			// The flick velocity is the last move per second, and it stays as before when a frame
			// takes no time.
			if (Time.deltaTime > 0)
				info.flickVelocity = info.delta / Time.deltaTime;
			info.wasHold = true;
			if (dragged != null)
				dragged(info);
		}

		// 抬起
		private void Release(PointerActionInfo info, Vector2 pos)
		{
			// The release point adds to totalMovement, but isDrag is not checked again.
			Move(info, pos);
			info.isHold = false;
			info.wasHold = true;
			if (released != null)
				released(info);
		}

		private void Move(PointerActionInfo info, Vector2 pos)
		{
			info.previousPosition = info.currentPosition;
			info.currentPosition = pos;
			info.delta = pos - info.previousPosition;
			info.totalMovement += info.delta.magnitude;
		}
	}
}
