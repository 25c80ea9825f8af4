using UnityEngine;
namespace Game.Base
{
	/// <summary>
	/// Object tag.
	/// </summary>
	public class ObjectTag : MonoBehaviour {
		/// <summary>
		/// Reset to 0 on Awake, so a value set in the Inspector or earlier is overwritten.
		/// </summary>
		public int objectTag{ get; set;}

		// Use this for initialization
		void Awake () {
			objectTag = 0;
		}
	}
}
