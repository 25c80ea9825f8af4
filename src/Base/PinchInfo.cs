/*
 * Groups two touch records, one for each finger of a pinch.
 */
using UnityEngine;

namespace Game.Base
{
	public struct PinchInfo
	{
		public TouchInfo touch1;
		public TouchInfo touch2;	
	}
}
