using UnityEngine;

namespace  Game.Base
{
	/* 鼠标 */
	internal class MouseCursorInfo : PointerInfo
	{		
	}
	
	/* 指针动作数据 */
	public class PointerActionInfo : PointerInfo
	{
		/// <summary>
		/// Position where the press or touch began, kept so movement can be measured from it.
		/// </summary>
		public Vector2 startPosition;       // 按下位置
		public Vector2 flickVelocity;       // 速度
		public float totalMovement;         // 移动距离
		public float startTime;             // 按下或触碰时间
		public bool isDrag;                 // 是否滑动
					  
		/// <summary>
		/// isHold and wasHold together tell a press that just started or just ended this frame.
		/// </summary>
		public bool isHold;         // 当前是否按下或触碰
		public bool wasHold;        // 上一帧是否按下或出发
	}


	/* 指针(鼠标;触碰)信息 */
	public abstract class PointerInfo
	{	
		public Vector2 currentPosition; // 当前位置
		public Vector2 previousPosition; // 上一帧位置
		public Vector2 delta;           // 变化位置(两帧之间)

		/// <summary>
		/// Recorded when the pointer goes down, so it describes the start, not the current frame.
		/// </summary>
		public bool startedOverUI;      // 是否在UI上
	}


	/* 手指数据 */
	public class TouchInfo : PointerActionInfo
	{
		public int touchId;
	}
}
