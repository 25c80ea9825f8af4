/*
 * Draws a straight segment between two board cells, gridIndex and gridIndex2 on GridInfoLine. Line
 * turns both cells into board positions through m_board and centres itself between them. It
 * rotates and stretches a child named "Line". On the first layout after ResetMe it asks the
 * board's BoardLineArea to create dots at both ends. While an end is selected, MoveLineDot redraws
 * from the fixed end to a dragged point. m_gridLTmp counts how many of m_gridLength cells are
 * drawn, and DrawLine and DecLine tint the sprite to match.
 */
namespace Game.Proj.Game {
	using UnityEngine;

	using global::Game.Base;

	public class GridInfoLine : GridInfo {
		public Vector2 gridIndex2 = new Vector2();
	}

	[RequireComponent(typeof(GridInfoLine))]
	public class Line : MonoBehaviour
	{
		public GridTypeLine m_gridType;
		public int m_gridLength; // 通道长度以格子计数

		public bool m_isShowLine { get; set; } // true: show, false: hide
		/// <summary>
		/// m_selectDot picks which end MoveLineDot moves; 0 makes MoveLineDot do nothing.
		/// </summary>
		public int m_selectDot { get; set; } // 0: nocare, 1: line head, 2: line end

		public Vector3 m_gridRealPos1 { get; set; }
		/// <summary>
		/// Set to the cell centres in SetLinePosition, then replaced by dragged points when
		/// MoveLineDot is called with isReal.
		/// </summary>
		public Vector3 m_gridRealPos2 { get; set; }

		public Board m_board { get; set; }

		public GameObject m_sptXDot1 { get; set; }
		public GameObject m_sptXDot2 { get; set; }


		private GridInfoLine m_gridInfoLine;

		void Awake ()
		{
			m_gridInfoLine = GetComponent<GridInfoLine> ();
		}

		void Start ()
		{
		}

		private bool m_firstInit = false;

		public void ResetMe() {
			m_firstInit = true;

			m_gridLTmp = 0;

			m_selectDot = 0;

			m_isShowLine = false;
		}


		// 根据屏幕宽度，设置线段的位置
		public void SetLinePosition() {
			// MoveLineDot and CreateDot use m_board without this check, so it must be assigned
			// before they run.
			if(m_board == null) {
				return;
			}

			Vector3 vpos1, vpos2;
			m_board.GridIndexToBoardPosition ((int)m_gridInfoLine.gridIndex.x, (int)m_gridInfoLine.gridIndex.y, out vpos1);
			m_board.GridIndexToBoardPosition ((int)m_gridInfoLine.gridIndex2.x, (int)m_gridInfoLine.gridIndex2.y, out vpos2);
			m_gridRealPos1 = vpos1;
			m_gridRealPos2 = vpos2;

			SetLine (vpos1, vpos2);

			// m_firstInit is only set by ResetMe and is cleared just below. Dots are therefore
			// created once per reset, later calls only reposition, and without a ResetMe no dots
			// are made.
			if (m_firstInit) {
				CreateDot ();
			}

			m_firstInit = false;
		}

		public virtual void CreateDot() {
			BoardLineArea lineArea = m_board.GetComponent<BoardLineArea> ();
			if(lineArea) {
				// Each end gets one dot with argument 2 and one with argument 1. Only the latter
				// are kept, in m_sptXDot1 and m_sptXDot2.
				lineArea.lineArea_createDot (m_gridInfoLine.gridIndex, 2);
				lineArea.lineArea_createDot (m_gridInfoLine.gridIndex2, 2);

				m_sptXDot1 = lineArea.lineArea_createDot (m_gridInfoLine.gridIndex, 1);
				m_sptXDot2 = lineArea.lineArea_createDot (m_gridInfoLine.gridIndex2, 1);
			}
		}

		public virtual void SetLine(Vector2 fromPos, Vector2 toPos) {
			float angle = 90;
			float length = 1.0f;
			CommonHelper.SetLineParam (fromPos, toPos, 0.1f, out angle, out length);
			Debug.Log ("Line SetLine angle:" + angle +" length:" + length);

			Vector3 pos = transform.localPosition;
			// The object sits at the midpoint with z = 2. For example, (0,0) to (2,4) gives
			// (1,2,2). The child is rotated about z and scaled in x from SetLineParam's results.
			// Its tint is reset to light grey, which undoes any DrawLine colour.
			pos.x = (fromPos.x + toPos.x) * 0.5f;
			pos.y = (fromPos.y + toPos.y) * 0.5f;
			pos.z = 2.0f;
			transform.localPosition = pos;

			Transform sptLine = transform.Find ("Line");
			if (sptLine) {
				sptLine.localRotation = Quaternion.Euler (0.0f, 0.0f, angle);
				Vector3 scale = sptLine.localScale;
				scale.x = length;
				sptLine.localScale = scale;

				SpriteRenderer render = sptLine.gameObject.GetComponent<SpriteRenderer> ();
				render.color = new Color (0.95f, 0.95f, 0.95f);
			}

			m_isShowLine = true;
		}

		public void ShowLine(bool visible) {
			this.gameObject.SetActive (visible);
			m_isShowLine = visible;
		}

		public void MoveLineDot(Vector2 toPos, bool isReal = false) {
			if(m_selectDot == 0) {
				return;
			}
			
			// With 2, the gridIndex end stays fixed and the other follows toPos; with 1 it is the
			// reverse. With isReal, the fixed end reuses its stored real position and the moved
			// end's real position is recorded.
			if(m_selectDot == 2) {
				Vector3 gridPos;
				m_board.GridIndexToBoardPosition ((int)m_gridInfoLine.gridIndex.x
					, (int)m_gridInfoLine.gridIndex.y, out gridPos);
				Vector2 fromPos = new Vector2(gridPos.x, gridPos.y);
				if(isReal) {
					// 格子位置的中心点
					fromPos = m_gridRealPos1;
					// 终点实际手指花过的位置
					m_gridRealPos2 = toPos;
				}

				SetLine (fromPos, toPos);
				return;
			}
			if(m_selectDot == 1) {
				Vector3 gridPos;
				m_board.GridIndexToBoardPosition ((int)m_gridInfoLine.gridIndex2.x
					, (int)m_gridInfoLine.gridIndex2.y, out gridPos);
				Vector2 fromPos = new Vector2(gridPos.x, gridPos.y);
				if(isReal) {
					// 格子位置的中心点
					fromPos = m_gridRealPos2;
					// 起点实际手指花过的位置
					m_gridRealPos1 = toPos;
				}
				SetLine (fromPos, toPos);
			}
		}

		public void ChangeLineDotToXml(int x, int y, int dotIndex = -1) {
			// 线段放到编辑器里的时候才会用到
		}


		// Line type & length can draw

		public virtual bool CanDrawLine() {
			// True while fewer cells are drawn than m_gridLength; HasDrawed is the complement. A
			// length of 0 counts as already drawn.
			return m_gridLTmp < m_gridLength;
		}

		public bool HasDrawed() {
			return m_gridLTmp >= m_gridLength;
		}

		protected int m_gridLTmp = 0; // 实际长度占用了几个格子

		public virtual void DrawLine(int colorIndex = -1) {
			// A negative colorIndex adds one cell, while a non-negative one only recolours. The
			// colour always comes from GetTeamOrderColor(1, 1), whatever colorIndex is. Once the
			// count is full, nothing happens.
			if (m_gridLTmp < m_gridLength) { // 没有设置过
				// 切换颜色
				if (colorIndex < 0) {
					m_gridLTmp++;
				}

				// 线段要改变颜色
				Transform sptLine = transform.Find ("Line");
				if (sptLine) {
					Color color = default(Color);
					CommonHelper.GetTeamOrderColor (1, 1, out color);

					sptLine.GetComponent<SpriteRenderer> ().color = color;
				}
			}
		}

		public virtual void DecLine() {
			// At zero nothing changes. Otherwise one cell is removed and the sprite goes back to
			// grey, even if cells remain counted.
			if (m_gridLTmp == 0) {
				return;
			}

			// 切换颜色
			m_gridLTmp--;
			if (m_gridLTmp < 0) {
				m_gridLTmp = 0;
			}

			// 线段要改变颜色
			Transform sptLine = transform.Find ("Line");
			if (sptLine) {
				sptLine.gameObject.GetComponent<SpriteRenderer> ().color = new Color (0.95f, 0.95f, 0.95f);

			}
		}
	}
}
