/*
 * Chooses between the two scroll axes, vertical and horizontal, for callers.
 */
using UnityEngine;

namespace Game.Base
{
	public enum ScrollDirect{		
		VerticalScroll,
		HorizontalScroll
	}
}
