/*
 * Enumerates six comparison kinds, from equal through less_equal, for callers.
 */
using UnityEngine;

namespace Game.Base
{
	public enum CompareType{
		equal,
		noequal,
		big,
		less,
		big_equal,
		less_equal
	}
}
