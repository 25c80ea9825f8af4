/*
 * Carries a single zoom amount for wheel input handling.
 */
using UnityEngine;

namespace Game.Base
{
	public struct WheelInfo
	{
		public float zoomAmount;	
	}
}
