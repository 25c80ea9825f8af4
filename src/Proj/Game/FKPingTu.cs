/*
 * A sprite piece that remembers its starting local position, swaps its sprite according to a
 * numeric state code, and moves or toggles two optional marker objects. ResetMe puts the piece
 * back at m_orignPosition and hides both markers. ChangeState picks art through the overridable
 * GetSprite. ShowPingtu places a marker at a given point in front of the piece.
 */
namespace Game.Proj.Game {
	using UnityEngine;

	using global::Game.Base;

	[RequireComponent(typeof(GridInfo))]
	public class FKPingTu : MonoBehaviour {
		public GridType10212 m_gridType;

		public Vector3 m_orignPosition = new Vector3 (0.0f, 0.0f, 0.0f);

		[HideInInspector]
		public GameObject m_hintObject; // 过关提示
		[HideInInspector]
		public GameObject m_answerObject; // 正确位置提示
		public Vector2 m_answerPos = new Vector2 ();

		public int editerModel {get;set;}

		// Use this for initialization
		void Awake () {
			// Awake overwrites any inspector value of m_answerPos with (-100, -100).
			m_answerPos.x = -100.0f;
			m_answerPos.y = -100.0f;
		}

		public void ResetMe() {
			Debug.Log ("FKPingTu ResetMe()...... editerModel:" + editerModel 
				+ "  m_answerPos:" + m_answerPos);

			// 位置
			transform.localPosition = m_orignPosition;

			if (m_hintObject) {
				m_hintObject.SetActive (false);
			}

			if (m_answerObject) {
				m_answerObject.SetActive (false);
			}
		}
			
		public void ChangeState(int state) {
			// Without a SpriteRenderer the method returns here, so editerModel is left unchanged.
			SpriteRenderer sptRender = GetComponent<SpriteRenderer> ();
			if (sptRender == null) {
				return;
			}

			// State 114 maps to sprite index 9. States 101–109 map to indices 0–8; for example,
			// 103 gives GetSprite(2). Any other code changes no sprite but is still stored in
			// editerModel.
			if(state == 114) {
				sptRender.sprite = GetSprite (9);
			}

			// 为了兼容 101,102 是穿线的最左边
			if (state >= 101 && state <= 109) {
				int gridIndex = state - 101;
				sptRender.sprite = GetSprite (gridIndex);
			}

			editerModel = state;
		}
	
		/// <summary>
		/// The base version returns null, so ChangeState clears the sprite unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual Sprite GetSprite(int index) {
			return null;
		}

		/// <summary>
		/// Types 1 and 2 show or hide the hint marker, and types 3 and 4 do the same for the answer
		/// marker. The marker is moved even when it is being hidden. Other types do nothing.
		/// </summary>
		public void ShowPingtu(int type, Vector2 pos) {
			Vector3 showPosition = pos;
			showPosition.z = -1.0f;

			if (type == 1 && m_hintObject != null) {
				m_hintObject.transform.localPosition = showPosition;
				m_hintObject.SetActive (true);
			}
			if (type == 2 && m_hintObject != null) {
				m_hintObject.transform.localPosition = showPosition;
				m_hintObject.SetActive (false);
			}

			if (type == 3 && m_answerObject != null) {
				m_answerObject.transform.localPosition = showPosition;
				m_answerObject.SetActive (true);
			}
			if (type == 4 && m_answerObject != null) {
				m_answerObject.transform.localPosition = showPosition;
				m_answerObject.SetActive (false);
			}
		}
	}
}
