/*
 * Runs the line layer of a grid puzzle board: a one-stroke play mode and an editor for placing the
 * line segments. The sibling Board supplies grid counts, cell size and index-to-position
 * conversion. Lines are kept in m_gridVector, and each cell can hold a plain dot and an effect dot
 * in two parallel [x][y] tables. In play, lineArea_boardTouchGameOneLine starts a stroke on a
 * dotted cell, advances along a line when the drag crosses its far cell, and calls WinGame once
 * every line reports drawn. The *Edite handlers, attached only when an edit instance exists,
 * toggle a line between two tapped cells or drag a line endpoint to another cell.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Game.Base;
using Game.Proj.Manager;

namespace Game.Proj.Game
{
	/// <summary>
	/// Awake reads the sibling Board's grid count to size the dot tables, so the Board must be on
	/// the same object before Awake runs.
	/// </summary>
	[RequireComponent (typeof(Board))]
	public class BoardLineArea : MonoBehaviour
	{
		public BoardTypeLine m_BoardTypeLine;
		public GameObject m_prefabeDot;
		/// <summary>
		/// In edit mode this marks the first tapped cell of a pending two-tap line toggle.
		/// </summary>
		public GameObject m_circle1;
		/// <summary>
		/// Marks the second tapped cell in edit mode, and the cell most recently reached by the
		/// stroke in play.
		/// </summary>
		public GameObject m_circle2;
		/// <summary>
		/// A rubber-band segment stretched from the current stroke cell to the finger, and hidden
		/// whenever a step is taken or the pointer is released.
		/// </summary>
		public GameObject m_boardLine;
		/// <summary>
		/// Parent transform for the dots that lineArea_createDot instantiates.
		/// </summary>
		public GameObject m_boardGame;
		public GameObject m_prefabeLineDot;
		public GameObject m_prefabeLineDotEffect;

		protected Board m_board;
		/// <summary>
		/// Press point offset into this object's local space. Drags compare against it with a 0.1
		/// threshold to tell a tap from a move.
		/// </summary>
		protected Vector2 m_touchPointBegin;
		/// <summary>
		/// The cell that the current stroke or endpoint drag is anchored at.
		/// </summary>
		protected Vector2 m_touchGridPos;
		protected bool m_isMove;
		/// <summary>
		/// The cell last seen under the pointer by the edit handlers. In play it becomes the cell
		/// the stroke just advanced to.
		/// </summary>
		protected Vector2 m_lastMoveStep;

		/// <summary>
		/// Candidate next cells: the far endpoints of the shown lines that touch the anchor cell.
		/// Entry i pairs with m_gridHeader[i], the index of that line in m_gridVector.
		/// </summary>
		protected List<Vector2> m_tmpGridIndex;
		protected List<int> m_gridHeader;
		/// <summary>
		/// Dual use. In edit mode it holds the first tapped cell, and x &lt; 0 means no tap is
		/// pending. In play it keeps the previous marker value, copied from m_gridYRange after each
		/// step.
		/// </summary>
		protected Vector2 m_gridXRange;
		/// <summary>
		/// Plain dot per cell, created as type 1 by lineArea_createDot; null where a cell has none.
		/// </summary>
		protected List<List<GameObject>> m_lineSpritesRow;
		/// <summary>
		/// Effect dot per cell (type 2), which plays the "dotscale" animation as the stroke visits
		/// it.
		/// </summary>
		protected List<List<GameObject>> m_lineSpritesCol;
		/// <summary>
		/// Set on win. It blocks all further play input until ResetMe clears it.
		/// </summary>
		protected bool m_findAnswer = false;
		/// <summary>
		/// Once set, a non-Up event whose stroke begin differs from m_touchGridPos resets the
		/// anchor to the begin cell and is handled as a fresh Down.
		/// </summary>
		protected bool m_exitEnd = false;
		protected Vector2 m_touchGridBegin;
		protected Vector2 m_gridYRange;
		/// <summary>
		/// Ordered cells visited by the current stroke, starting with the cell it began on.
		/// </summary>
		protected List<Vector2> m_userActionPathInfo;
		protected int m_pathIndex;
		/// <summary>
		/// While set, stepping onto a cell does not move m_circle2 to the crossed cell's centre.
		/// </summary>
		protected bool m_isOnHint = false;
		protected float m_tmpHintTime = 0;
		protected bool m_needCheckPath = false;

		protected PointerActionInfo m_hinterAction;
		private bool m_isStarted = false;


		/// <summary>
		/// Every line on the board. The indices stored in m_gridHeader refer into this list.
		/// </summary>
		public List<Line> m_gridVector {
			get;
			private set;
		}

		protected virtual void Awake ()
		{
			Debug.Log ("BoardLineArea Awake()......");
			if (m_board == null) {
				m_board = GetComponent<Board> ();
			}
			Debug.Log ("m_board xxx " + m_board.GetInstanceID ());
			if (m_gridVector == null) {
				m_gridVector = new List<Line> ();
			}
			if (m_tmpGridIndex == null) {
				m_tmpGridIndex = new List<Vector2> ();
			}
			if (m_gridHeader == null) {
				m_gridHeader = new List<int> ();
			}

			if (m_lineSpritesRow == null) {
				m_lineSpritesRow = new List<List<GameObject>> ();
			}
			// Both tables are gridCnt.x lists of gridCnt.y null slots, indexed [x][y]; any cell
			// index outside that range throws when used.
			for (int x = 0; x < m_board.m_gridCnt.x; x++) {
				List<GameObject> lst = new List<GameObject> ();
				for (int y = 0; y < m_board.m_gridCnt.y; y++) {
					lst.Add (null);
				}
				m_lineSpritesRow.Add (lst);
			}

			if (m_lineSpritesCol == null) {
				m_lineSpritesCol = new List<List<GameObject>> ();
			}
			for (int x = 0; x < m_board.m_gridCnt.x; x++) {
				List<GameObject> lst = new List<GameObject> ();
				for (int y = 0; y < m_board.m_gridCnt.y; y++) {
					lst.Add (null);
				}
				m_lineSpritesCol.Add (lst);
			}

			if (m_userActionPathInfo == null) {
				m_userActionPathInfo = new List<Vector2> ();
			}
		}

		/// <summary>
		/// Start adds the handlers the first time. This adds them back when the board is enabled
		/// again after OnDisable removed them.
		/// </summary>
		void OnEnable ()
		{
			if (m_isStarted) {
				AddTouch ();
			}
		}

		void OnDisable ()
		{
			RemoveTouch ();
		}

		/// <summary>
		/// Handlers are attached first. Mask dots are then built for edit mode, and ResetMe leaves
		/// the game state waiting for an answer.
		/// </summary>
		void Start ()
		{
			m_isStarted = true;
			AddTouch ();
			lineArea_creatMaskDot ();
			ResetMe ();
		}

		virtual public void ResetMe ()
		{
			// The state passes through eTranEnter while the reset runs and ends at
			// eTranWaiteAnswer.
			MapBoard.instanceMe ().m_gameState = GameTranLayerState.eTranEnter;

			// -10 is negative, which the edit release handler reads as no first tap pending. It is
			// also more than one cell from any index, so the first play step places the marker
			// from the grid index.
			m_gridXRange.x = -10;
			m_gridXRange.y = -10;
			m_exitEnd = false;
			m_needCheckPath = false;
			m_tmpHintTime = 0;
			m_isOnHint = false;
			m_findAnswer = false;
			

			// Lines are reset and re-placed from their own grid info. Dot objects in the tables
			// are left as they are.
			for (int m = 0; m < m_gridVector.Count; m++) {
				m_gridVector [m].ResetMe ();
				m_gridVector [m].SetLinePosition ();
			}

			m_tmpGridIndex.Clear ();
			m_userActionPathInfo.Clear ();

			MapBoard.instanceMe ().m_gameState = GameTranLayerState.eTranWaiteAnswer;
		}

		/// <summary>
		/// Edit handlers are only attached when an edit instance exists at that point. RemoveTouch
		/// checks the same condition, so the subscriptions come off in matching pairs.
		/// </summary>
		virtual protected void AddTouch ()
		{
			Debug.Log ("BoardLineArea OnEnable()......");
			// RemoveTouch disables the shared controller, so it is re-enabled here before
			// subscribing.
			if (!InputController.instance.isActiveAndEnabled) {
				InputController.instance.enabled = true;
			}
			InputController.instance.pressed += Pressed;
			InputController.instance.dragged += Dragged;
			InputController.instance.released += Released;

			if (EditItem.Editinstance () != null) {
				InputController.instance.pressed += PressedEdite;
				InputController.instance.dragged += DraggedEdite;
				InputController.instance.released += ReleasedEdite;
			}
			Debug.Log ("BoardLineArea OnEnable()......end");
		}

		virtual protected void RemoveTouch ()
		{
			InputController.instance.pressed -= Pressed;
			InputController.instance.dragged -= Dragged;
			InputController.instance.released -= Released;

			if (EditItem.Editinstance () != null) {
				InputController.instance.pressed -= PressedEdite;
				InputController.instance.dragged -= DraggedEdite;
				InputController.instance.released -= ReleasedEdite;
			}
			// The InputController is shared, so disabling this board switches input off for every
			// subscriber.
			InputController.instance.enabled = false;

		}

		/// <summary>
		/// Gives the line its board reference before positioning it; SetLinePosition depends on the
		/// board to place the line.
		/// </summary>
		protected void DoConnectGridToBoard (Line xLine)
		{
			xLine.m_board = m_board;
			m_gridVector.Add (xLine);
			xLine.SetLinePosition ();
		}

		/// <summary>
		/// Drives one-stroke play: action is a PointerState value and point is the pointer position
		/// on the board. A Down with no candidates seeds the stroke. A Move tests each candidate
		/// cell, draws at most one line per call, then stretches the rubber band and checks for a
		/// win. Up hides the band.
		/// </summary>
		public void lineArea_boardTouchGameOneLine (int action, Vector2 point)
		{
			if (m_findAnswer) {
				return;
			}

			if (action != PointerState.Up) {
				if (m_exitEnd) {
					// Snapping the anchor back and forcing Down makes the stroke resume from
					// m_touchGridBegin.
					if (m_touchGridBegin.x != m_touchGridPos.x || m_touchGridBegin.y != m_touchGridPos.y) {
						m_touchGridPos = m_touchGridBegin;
						action = PointerState.Down;
					}


				}
			}


			if (action == PointerState.Down || action == PointerState.Move) {
				if (m_tmpGridIndex.Count > 0) {
					// With candidates already listed, a Down just continues the stroke from
					// m_touchGridPos.
					action = PointerState.Move;
				} else {
					// A stroke can only start on a cell with a plain dot. m_lastMoveStep must
					// already hold the pressed cell, and the Edite handlers are the ones here that
					// write it.
					if (m_lineSpritesRow [(int)m_lastMoveStep.x] [(int)m_lastMoveStep.y] != null) {
						m_touchGridPos = m_lastMoveStep;
						List<Line> selGrids;
						// Type 2 rebuilds m_tmpGridIndex and m_gridHeader from the lines touching
						// the start cell; the returned list is not needed here.
						lineArea_findLineByPoint (m_lastMoveStep, m_lastMoveStep, out selGrids, 2);

						if (m_lineSpritesCol [(int)m_lastMoveStep.x] [(int)m_lastMoveStep.y] != null) {
							m_lineSpritesCol [(int)m_lastMoveStep.x] [(int)m_lastMoveStep.y].SetActive (true);
							m_lineSpritesCol [(int)m_lastMoveStep.x] [(int)m_lastMoveStep.y].GetComponent<Animation> ().Play ("dotscale");

						}

						// The start cell becomes the first path entry; the Up branch relies on
						// this when it tests for a path of length one.
						m_userActionPathInfo.Add (m_lastMoveStep);
					}
				}
			}

			if (action == PointerState.Move) {
				for (int i = 0; i < m_tmpGridIndex.Count; i++) {
					bool isOnNearGrid = false;
					// The pointer is already on this candidate cell, so no edge test is needed. A
					// candidate only counts while its line still reports CanDrawLine.
					if (m_lastMoveStep.x == m_tmpGridIndex [i].x && m_lastMoveStep.y == m_tmpGridIndex [i].y && m_gridVector [m_gridHeader [i]].CanDrawLine ()) {
						isOnNearGrid = true;
					}
					if (!isOnNearGrid && m_gridVector [m_gridHeader [i]].CanDrawLine ()) {
						Vector3 t_center;
						m_board.GridIndexToBoardPosition ((int)m_tmpGridIndex [i].x, (int)m_tmpGridIndex [i].y, out t_center);
						Vector3 t_a;
						m_board.GridIndexToBoardPosition ((int)m_touchGridPos.x, (int)m_touchGridPos.y, out t_a);
						Vector3 t_aa;

						// Edges of the candidate cell's square, tested in order: bottom, top,
						// left, right. Each is a segment between two corners, half a cell from the
						// centre.
						t_aa.x = t_center.x - m_board.m_gridSize.x * 0.5f;
						t_aa.y = t_center.y - m_board.m_gridSize.y * 0.5f;
						t_aa.z = 0f;
						Vector3 t_bb;
						t_bb.x = t_center.x + m_board.m_gridSize.x * 0.5f;
						t_bb.y = t_center.y - m_board.m_gridSize.y * 0.5f;
						t_bb.z = 0f;


						// A step is taken when the segment from the anchor cell's centre to the
						// pointer crosses any edge of the candidate cell.
						isOnNearGrid = CommonHelper.Intersect (t_a, point, t_aa, t_bb);

						if (!isOnNearGrid) {
							t_aa.x = t_center.x - m_board.m_gridSize.x * 0.5f;
							t_aa.y = t_center.y + m_board.m_gridSize.y * 0.5f;
							t_bb.x = t_center.x + m_board.m_gridSize.x * 0.5f;
							t_bb.y = t_center.y + m_board.m_gridSize.y * 0.5f;
							isOnNearGrid = CommonHelper.Intersect (t_a, point, t_aa, t_bb);
						}
						if (!isOnNearGrid) {
							t_aa.x = t_center.x - m_board.m_gridSize.x * 0.5f;
							t_aa.y = t_center.y - m_board.m_gridSize.y * 0.5f;
							t_bb.x = t_center.x - m_board.m_gridSize.x * 0.5f;
							t_bb.y = t_center.y + m_board.m_gridSize.y * 0.5f;
							isOnNearGrid = CommonHelper.Intersect (t_a, point, t_aa, t_bb);
						}
						if (!isOnNearGrid) {
							t_aa.x = t_center.x + m_board.m_gridSize.x * 0.5f;
							t_aa.y = t_center.y - m_board.m_gridSize.y * 0.5f;

							t_bb.x = t_center.x + m_board.m_gridSize.x * 0.5f;
							t_bb.y = t_center.y + m_board.m_gridSize.y * 0.5f;
							isOnNearGrid = CommonHelper.Intersect (t_a, point, t_aa, t_bb);
						}



						if (isOnNearGrid) {
							// m_gridYRange takes the crossed cell's board position, and circle2 is
							// placed at it below.
							m_gridYRange = t_center;
							m_lastMoveStep = m_tmpGridIndex [i];


						}
					}
					if (isOnNearGrid) {
						if (m_circle2 && !m_isOnHint) {
							m_circle2.SetActive (true);
							Vector3 p = m_circle2.transform.localPosition;
							p.x = m_gridYRange.x;
							p.y = m_gridYRange.y;
							m_circle2.transform.localPosition = p;
						}
						int rangeDis =0;
						// If the previous marker value is more than one unit from the new cell in
						// x or y, the marker is instead placed from the new cell's grid index. For
						// example, after ResetMe (-10,-10) is far from any cell, so the first step
						// takes this branch.
						if (m_gridXRange.x > m_lastMoveStep.x + 1 || m_gridXRange.x < m_lastMoveStep.x - 1) {
							rangeDis=1;
						} else if (m_gridXRange.y > m_lastMoveStep.y + 1 || m_gridXRange.y < m_lastMoveStep.y - 1) {
							rangeDis=1;
						} 
						if (rangeDis != 0) {
							m_gridYRange = m_lastMoveStep;
							Vector3 markerPos;
							m_board.GridIndexToBoardPosition ((int)m_gridYRange.x, (int)m_gridYRange.y, out markerPos);
							if (m_circle2) {
								m_circle2.transform.localPosition = markerPos;
							}
						}

						if (m_lineSpritesCol [(int)m_lastMoveStep.x] [(int)m_lastMoveStep.y] != null) {
							m_lineSpritesCol [(int)m_lastMoveStep.x] [(int)m_lastMoveStep.y].GetComponent<Animation> ().Play ("dotscale");
						}

						SoundManager.instance.PlaySound ("Grid");
						// Draws the crossed line; the win check below reads each line's HasDrawed.
						m_gridVector [m_gridHeader [i]].DrawLine (-1);

						m_userActionPathInfo.Add (m_lastMoveStep);

						// The reached cell becomes both the anchor and the stroke begin, so the
						// next candidate search starts from it.
						m_touchGridPos = m_lastMoveStep;
						m_touchGridBegin = m_lastMoveStep;
						m_gridXRange = m_gridYRange;

						// With two or three path entries, a step back onto an earlier cell drops
						// the last entry. For example, [A,B] then a step to A gives [A,B,A]; the
						// scan finds A at index 0, leaving [A,B] with begin B. Longer paths skip
						// this check and set m_exitEnd instead.
						if (m_userActionPathInfo.Count > 1 && m_userActionPathInfo.Count < 4) {
							for (int xx = m_userActionPathInfo.Count - 2; xx >= 0; xx--) {
								if (m_userActionPathInfo[xx].x == m_lastMoveStep.x && m_userActionPathInfo[xx].y == m_lastMoveStep.y) {
									m_userActionPathInfo.RemoveAt(m_userActionPathInfo.Count - 1);
									m_touchGridBegin = m_userActionPathInfo[m_userActionPathInfo.Count - 1];
									break;
								}
							}
						} else {
							m_exitEnd = true;
						}

						List<Line> path;
						// Reloads the candidates from the new anchor. The break below stops the
						// loop, whose list this call has just rebuilt.
						lineArea_findLineByPoint (m_touchGridPos, m_touchGridPos, out path, 2);


						if (m_boardLine) {
							m_boardLine.SetActive (false);
						}
						break;
					}
				}

				// The band runs from the anchor cell's centre to the pointer. It is placed at
				// their midpoint, turned by angle r about z and stretched to length d on x. For
				// example, anchor (0,0) and pointer (2,0) put it at (1,0).
				if (m_tmpGridIndex.Count > 0) {

					float r = 90;

					float d = 1;
					Vector3 t_a;
					m_board.GridIndexToBoardPosition ((int)m_touchGridPos.x, (int)m_touchGridPos.y, out t_a);

					CommonHelper.SetLineParam ((Vector2)t_a, point, 0.1f, out r, out d);
					if (m_boardLine) {

						t_a.x = (t_a.x + point.x) * 0.5f;
						t_a.y = (t_a.y + point.y) * 0.5f;
						t_a.z = 0;
						m_boardLine.transform.localPosition = t_a;
						m_boardLine.transform.localRotation = Quaternion.Euler (0, 0, r);


						Vector3 b = m_boardLine.transform.localScale;
						b.x = d;
						m_boardLine.transform.localScale = b;

						m_boardLine.SetActive (true);
					}
				}


				//最后每个点是否都连接了
				for (int i = 0; i < m_gridVector.Count; i++) {
					// The scan stops at the first undrawn line. The win branch runs only when
					// index Count-1 is reached, so an empty line list never wins.
					if (!m_gridVector [i].HasDrawed ()) {
						break;
					}
					if (i == m_gridVector.Count - 1) {
						// On win, every effect dot restarts "dotscale" from the beginning, since
						// Stop comes before Play.
						for (int x = 0; x < m_board.m_gridCnt.x; x++) {
							for (int y = 0; y < m_board.m_gridCnt.y; y++) {
								if (m_lineSpritesCol [x] [y] != null) {
									m_lineSpritesCol [x] [y].GetComponent<Animation> ().Stop ();
									m_lineSpritesCol [x] [y].GetComponent<Animation> ().Play ("dotscale");
								}
							}
						}
						m_findAnswer = true;
						if (m_boardLine) {
							m_boardLine.SetActive (false);
						}
						Debug.Log ("Check OneLine Win...");
						MapBoard.instanceMe ().WinGame ();

					}
				}
			} else if (action == PointerState.Up) {
				if (m_boardLine) {
					m_boardLine.SetActive (false);
				}
				// A release with only the start cell in the path discards the stroke, so the next
				// press seeds a new one.
				if (m_userActionPathInfo.Count == 1) {
					m_tmpGridIndex.Clear ();
					m_userActionPathInfo.Clear ();
				}
			}
		}


		/// <summary>
		/// Empty hook; subclasses override these three to handle play input, since AddTouch always
		/// subscribes them.
		/// </summary>
		virtual public void Pressed (PointerActionInfo pointerActionInfo)
		{

		}

		virtual public void Dragged (PointerActionInfo pointerActionInfo)
		{



		}

		virtual public void Released (PointerActionInfo pointerActionInfo)
		{

		}



		/// <summary>
		/// In edit mode, records where the press landed. Nothing changes if TouchBoard reports a
		/// miss.
		/// </summary>
		public void PressedEdite (PointerActionInfo pointerActionInfo)
		{
			if (EditItem.Editinstance () == null) {
				return;
			}

			if (EditItem.Editinstance ().IsEditeModel ()) {

				Vector2 p;
				Vector3 t_point;
				int t_gridx;
				int t_gridy;
				Vector2 gm;
				bool t_res = m_board.TouchBoard (pointerActionInfo, out p, out t_point, out t_gridx, out t_gridy, out gm);
				Debug.Log ("BoardLineArea PressedEdite [" + t_gridx + "," + t_gridy + "]......res:" + t_res);
				// Converts the touch point into this object's local space, matching the dot and
				// line positions set later.
				p.x -= transform.localPosition.x;
				p.y -= transform.localPosition.y;
				if (t_res) {
					m_touchPointBegin = p;
					m_touchGridPos.x = t_gridx;
					m_touchGridPos.y = t_gridy;
					// Each press starts as a tap; DraggedEdite sets this once the pointer moves
					// more than 0.1.
					m_isMove = false;
					m_lastMoveStep.x = t_gridx;
					m_lastMoveStep.y = t_gridy;
				}
			}
		}

		/// <summary>
		/// Drags the endpoint of every shown line that meets the pressed cell to follow the
		/// pointer, together with that cell's effect dot.
		/// </summary>
		public void DraggedEdite (PointerActionInfo pointerActionInfo)
		{
			if (EditItem.Editinstance () == null) {
				return;
			}
			if (EditItem.Editinstance ().IsEditeModel ()) {
				Vector2 p;
				Vector3 t_point;
				int t_gridx;
				int t_gridy;
				Vector2 gm;
				bool t_res = m_board.TouchBoard (pointerActionInfo, out p, out t_point, out t_gridx, out t_gridy, out gm);
				Debug.Log ("BoardLineArea DraggedEdite [" + t_gridx + "," + t_gridy + "]......res:" + t_res);
				p.x -= transform.localPosition.x;
				p.y -= transform.localPosition.y;
				if (t_res) {
					m_lastMoveStep.x = t_gridx;
					m_lastMoveStep.y = t_gridy;
					//检查移动
					if (Mathf.Abs (p.x - m_touchPointBegin.x) > 0.1f || Mathf.Abs (p.y - m_touchPointBegin.y) > 0.1f) {
						m_isMove = true;
						//改变线条的大小
						List<Line> resGrid;
						// Type 2 marks which endpoint of each line sits on the pressed cell
						// (m_selectDot 1 or 2) and lists their far cells, which ReleasedEdite
						// later uses.
						bool findRes = lineArea_findLineByPoint (m_touchGridPos, m_touchGridPos, out resGrid, 2);
						Debug.Log ("BaseTargetsBoard::lineArea move:[" + p.x + "," + p.y + "] findeRes:" + findRes + " selCnt:" + resGrid.Count);
						if (findRes) {
							for (int i = 0; i < resGrid.Count; i++) {
								resGrid [i].MoveLineDot (p, false);
								// Only the sprite of the endpoint being dragged follows the
								// pointer.
								if (resGrid [i].m_selectDot == 1 && resGrid [i].m_sptXDot1 != null) {
									resGrid [i].m_sptXDot1.transform.localPosition = p;
									resGrid [i].m_sptXDot1.SetActive (true);
								}
								if (resGrid [i].m_selectDot == 2 && resGrid [i].m_sptXDot2 != null) {
									resGrid [i].m_sptXDot2.transform.localPosition = p;
									resGrid [i].m_sptXDot2.SetActive (true);
								}

							}
							if (m_lineSpritesCol [(int)m_touchGridPos.x] [(int)m_touchGridPos.y] != null) {
								m_lineSpritesCol [(int)m_touchGridPos.x] [(int)m_touchGridPos.y].transform.localPosition = p;
								m_lineSpritesCol [(int)m_touchGridPos.x] [(int)m_touchGridPos.y].SetActive (true);
							}
							// A drag cancels any pending two-tap toggle and hides both markers and
							// the band.
							m_gridXRange.x = -1;
							if (m_circle1) {
								m_circle1.SetActive (false);
							}
							if (m_circle2) {
								m_circle2.SetActive (false);
							}
							if (m_boardLine) {
								m_boardLine.SetActive (false);
							}
						}
					
					
					}
				
				
				}
			}
		}

		/// <summary>
		/// On a tap, builds or completes a two-cell line toggle. After a drag, either snaps the
		/// endpoint back, when released on one of the dragged lines' own far cells, or moves the
		/// endpoint and its dots to the release cell.
		/// </summary>
		public void ReleasedEdite (PointerActionInfo pointerActionInfo)
		{
			//移动线条中每个网格的线条
			if (EditItem.Editinstance () == null) {
				return;
			}
			if (EditItem.Editinstance ().IsEditeModel ()) {
				Vector2 p;
				Vector3 t_point;
				int t_gridx;
				int t_gridy;
				Vector2 gm;
				bool t_res = m_board.TouchBoard (pointerActionInfo, out p, out t_point, out t_gridx, out t_gridy, out gm);
				p.x -= transform.localPosition.x;
				p.y -= transform.localPosition.y;
				Debug.Log ("BoardLineArea ReleasedEdite [" + t_gridx + "," + t_gridy + "]......res:" + t_res);
				if (t_res) {
					//没有移动时，点击线段的一个点的后一个操作，添加线段
					if (!m_isMove) {
						// First tap: remember the cell and show circle1 there. Tapping the same
						// cell again while a tap is pending does nothing.
						if (m_gridXRange.x < 0) {
							m_gridXRange.x = t_gridx;
							m_gridXRange.y = t_gridy;
							if (m_circle1) {
								m_circle1.SetActive (true);
								Vector3 p1 = m_circle1.transform.localPosition;
								p1.x = gm.x;
								p1.y = gm.y;
								m_circle1.transform.localPosition = p1;
							}
							if (m_circle2) {
								m_circle2.SetActive (false);
							}
						} else {
							if (t_gridx != m_gridXRange.x || t_gridy != m_gridXRange.y) {
								if (m_circle2) {
									m_circle2.SetActive (true);
									Vector3 p1 = m_circle2.transform.localPosition;
									p1.x = gm.x;
									p1.y = gm.y;
									m_circle2.transform.localPosition = p1;
								}
								Vector2 releaseGrid;
								releaseGrid.x = t_gridx;
								releaseGrid.y = t_gridy;
								// Toggles the line between the two tapped cells; -1 then clears
								// the pending tap.
								lineArea_operateLine (m_gridXRange, releaseGrid);
								m_gridXRange.x = -1;
							}
						}
					} else {
						//点击的是线段的另一个点,并松手
						Vector2 p1 = gm;
						bool t_canchangeDirection = false;
						List<Line> resGrid;
						for (int i = 0; i < m_tmpGridIndex.Count; i++) {
							// Releasing on a far endpoint would collapse a line onto one cell, so
							// the dragged endpoint is snapped back to the anchor cell's centre
							// instead.
							if (m_tmpGridIndex [i].x == t_gridx && m_tmpGridIndex [i].y == t_gridy) {
								t_canchangeDirection = true;
								Vector3 startPos;
								m_board.GridIndexToBoardPosition ((int)m_touchGridPos.x, (int)m_touchGridPos.y, out startPos);
								p1.x = startPos.x;
								p1.y = startPos.y;
								break;
							}
						}
						if (m_lineSpritesRow [(int)m_touchGridPos.x] [(int)m_touchGridPos.y] != null) {
							m_lineSpritesRow [(int)m_touchGridPos.x] [(int)m_touchGridPos.y].transform.localPosition = p1;
							if (!t_canchangeDirection) {
								// When the endpoint moves to another cell, the plain dot either
								// merges into the dot already there or the object itself is
								// transferred. Either way, the source slot ends empty.
								if (t_gridx != m_touchGridPos.x || t_gridy != m_touchGridPos.y) {
									if (m_lineSpritesRow [t_gridx] [t_gridy] != null) {
										m_lineSpritesRow [t_gridx] [t_gridy].SetActive (true);
										m_lineSpritesRow [(int)m_touchGridPos.x] [(int)m_touchGridPos.y].SetActive (false);
									} else {
										m_lineSpritesRow [t_gridx] [t_gridy] = m_lineSpritesRow [(int)m_touchGridPos.x] [(int)m_touchGridPos.y];
									}
									m_lineSpritesRow [(int)m_touchGridPos.x] [(int)m_touchGridPos.y] = null;
								}
							}
						}

						// The effect dot is relocated in the same way, except that both objects
						// are hidden when the destination already holds one.
						if (m_lineSpritesCol [(int)m_touchGridPos.x] [(int)m_touchGridPos.y] != null) {
							m_lineSpritesCol [(int)m_touchGridPos.x] [(int)m_touchGridPos.y].transform.localPosition = p1;
							if (!t_canchangeDirection) {
								if (t_gridx != m_touchGridPos.x || t_gridy != m_touchGridPos.y) {
									if (m_lineSpritesCol [t_gridx] [t_gridy] != null) {
										m_lineSpritesCol [t_gridx] [t_gridy].SetActive (false);
										m_lineSpritesCol [(int)m_touchGridPos.x] [(int)m_touchGridPos.y].SetActive (false);
									} else {
										m_lineSpritesCol [t_gridx] [t_gridy] = m_lineSpritesCol [(int)m_touchGridPos.x] [(int)m_touchGridPos.y];
									}
									m_lineSpritesCol [(int)m_touchGridPos.x] [(int)m_touchGridPos.y] = null;

								}
							}
						}

						// Type 2 finds the lines again and sets m_selectDot, which decides which
						// grid index of each line is rewritten.
						if (lineArea_findLineByPoint (m_touchGridPos, m_touchGridPos, out resGrid, 2)) {
							for (int i = 0; i < resGrid.Count; i++) {
								resGrid [i].MoveLineDot (p1, false);
								if (!t_canchangeDirection) {
									if (resGrid [i].m_selectDot == 1) {
										resGrid [i].GetComponent<GridInfoLine> ().gridIndex = new Vector2 (t_gridx, t_gridy);
									} else if (resGrid [i].m_selectDot == 2) {
										resGrid [i].GetComponent<GridInfoLine> ().gridIndex2 = new Vector2 (t_gridx, t_gridy);
									}
									resGrid [i].SetLinePosition ();
									// The moved endpoint is written back through
									// ChangeLineDotToXml as well as into GridInfoLine.
									resGrid [i].ChangeLineDotToXml (t_gridx, t_gridy, -1);
								}
								// Clearing the selection, then hiding duplicates, matters because
								// the move can make two lines share the same pair of cells.
								resGrid [i].m_selectDot = 0;
								lineArea_hideSameLine ();
							}
						}
						lineArea_XXLineCheck ();
					}
				}
			}
		}

		/// <summary>
		/// Hides the shown line joining the two cells if one exists and refreshes both endpoint
		/// dots. Otherwise it asks lineArea_createLine to add one.
		/// </summary>
		private void lineArea_operateLine (Vector2 point0, Vector2 point1)
		{
			List<Line> resGrid;
			if (lineArea_findLineByPoint (point0, point1, out resGrid, 1)) {
				for (int i = 0; i < resGrid.Count; i++) {
					resGrid [i].ShowLine (false);
				}
				lineArea_showDot (point0);
				lineArea_showDot (point1);
			} else {
				lineArea_createLine (point0, point1);
			}
		}

		/// <summary>
		/// Searches shown lines only. Type 1 returns the first line joining point0 and point1 in
		/// either order. Types 2 and 3 return every line with an endpoint at point0 and set
		/// m_selectDot, and type 2 also rebuilds the candidate lists. Type 4 matches by board
		/// position. Any other type returns false.
		/// </summary>
		protected bool lineArea_findLineByPoint (Vector2 point0, Vector2 point1, out List<Line> targetGrid, int type)
		{
			targetGrid = new List<Line> ();
			if (type == 1) {
				for (int i = 0; i < m_gridVector.Count; i++) {
					GridInfoLine gridInfo = m_gridVector [i].GetComponent<GridInfoLine> ();
					if (gridInfo.gridIndex.x == point0.x && gridInfo.gridIndex.y == point0.y && gridInfo.gridIndex2.x == point1.x && gridInfo.gridIndex2.y == point1.y && m_gridVector [i].m_isShowLine) {
						targetGrid.Add (m_gridVector [i]);
						return true;
					} else if (gridInfo.gridIndex2.x == point0.x && gridInfo.gridIndex2.y == point0.y && gridInfo.gridIndex.x == point1.x && gridInfo.gridIndex.y == point1.y && m_gridVector [i].m_isShowLine) {
						targetGrid.Add (m_gridVector [i]);
						return true;
					}
				}
			} else if (type == 2 || type == 3) {
				// Type 3 leaves the candidate lists alone, so lineArea_showDot can count lines
				// without disturbing a stroke in progress.
				if (type == 2) {
					m_tmpGridIndex.Clear ();
					m_gridHeader.Clear ();
				}
				bool find = false;
				for (int i = 0; i < m_gridVector.Count; i++) {
					GridInfoLine gridInfo = m_gridVector [i].GetComponent<GridInfoLine> ();
					// A line with both endpoints on point0 matches only this first branch, as
					// endpoint 1.
					if (gridInfo.gridIndex.x == point0.x && gridInfo.gridIndex.y == point0.y && m_gridVector [i].m_isShowLine) {
						targetGrid.Add (m_gridVector [i]);
						m_gridVector [i].m_selectDot = 1;
						if (type == 2) {
							m_tmpGridIndex.Add (gridInfo.gridIndex2);
							m_gridHeader.Add (i);
						}
						find = true;
					} else if (gridInfo.gridIndex2.x == point0.x && gridInfo.gridIndex2.y == point0.y && m_gridVector [i].m_isShowLine) {
						targetGrid.Add (m_gridVector [i]);
						m_gridVector [i].m_selectDot = 2;
						if (type == 2) {
							m_tmpGridIndex.Add (gridInfo.gridIndex);
							m_gridHeader.Add (i);
						}
						find = true;
					}

				}
				// point1 is ignored for types 2 and 3.
				return find;
			} else if (type == 4) {
				//找到离point最近的线框
				m_tmpGridIndex.Clear ();
				m_gridHeader.Clear ();
				bool find = false;
				GameObject lineDot = null;
				float tmpDis;
				float tmpDis1;
				// disGrid is never lowered, so lineDot ends as the sprite of the last line, in
				// list order, with an endpoint within half a cell of point0 on both axes.
				float disGrid = 100000000;
				for (int i = 0; i < m_gridVector.Count; i++) {
					tmpDis = Mathf.Abs (m_gridVector [i].m_gridRealPos1.x - point0.x);
					tmpDis1 = Mathf.Abs (m_gridVector [i].m_gridRealPos1.y - point0.y);
					if (tmpDis < m_board.m_gridSize.x * 0.5f && tmpDis1 < m_board.m_gridSize.y * 0.5f && m_gridVector [i].m_isShowLine && (tmpDis * tmpDis + tmpDis1 * tmpDis1) < disGrid) {
						lineDot = m_gridVector [i].m_sptXDot1;
						find = true;
					} else {
						tmpDis = Mathf.Abs (m_gridVector [i].m_gridRealPos2.x - point0.x);
						tmpDis1 = Mathf.Abs (m_gridVector [i].m_gridRealPos2.y - point0.y);
						if (tmpDis < m_board.m_gridSize.x * 0.5f && tmpDis1 < m_board.m_gridSize.y * 0.5f && m_gridVector [i].m_isShowLine && (tmpDis * tmpDis + tmpDis1 * tmpDis1) < disGrid) {
							lineDot = m_gridVector [i].m_sptXDot2;
							find = true;
						}
					}
				
				}
				// Every line sharing that endpoint sprite is selected. Candidates here are board
				// positions (m_gridRealPos), not grid indices.
				if (find && lineDot != null) {
					for (int i = 0; i < m_gridVector.Count; i++) {
						if (m_gridVector [i].m_sptXDot1 == lineDot) {
							targetGrid.Add (m_gridVector [i]);
							m_gridVector [i].m_selectDot = 1;
							m_tmpGridIndex.Add (m_gridVector [i].m_gridRealPos2);
							m_gridHeader.Add (i);
						} else if (m_gridVector [i].m_sptXDot2 == lineDot) {
							targetGrid.Add (m_gridVector [i]);
							m_gridVector [i].m_selectDot = 2;
							m_tmpGridIndex.Add (m_gridVector [i].m_gridRealPos1);
							m_gridHeader.Add (i);
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Empty here, so toggling on a missing line has no effect unless a subclass overrides
		/// this.
		/// </summary>
		virtual public void lineArea_createLine (Vector2 point0, Vector2 point1, int prefabeMapId =-1)
		{
		}


		/// <summary>
		/// Returns the dot placed at gridPos: type 1 is the plain dot, type 2 the effect dot.
		/// objectTag counts the lines using the dot; it is set to 1 on creation and incremented on
		/// reuse. It returns null when nothing is created or found.
		/// </summary>
		public GameObject lineArea_createDot (Vector2 gridPos, int type)
		{
			GameObject dot = null;

			// Both types test the plain-dot slot. An effect dot is therefore only instantiated
			// while the cell has no plain dot, so a cell gets both when type 2 is requested before
			// type 1.
			if (m_lineSpritesRow [(int)gridPos.x] [(int)gridPos.y] == null) {

				Transform board = m_boardGame.transform;
				if (type == 1 && m_prefabeLineDot) {

					GameObject go = GameObject.Instantiate (m_prefabeLineDot);
					if (board) {
						go.transform.SetParent (board, false);
					}
					go.GetComponent<ObjectTag> ().objectTag = 1;
					Vector3 p;

					m_board.GridIndexToBoardPosition ((int)gridPos.x, (int)gridPos.y, out p);
					p.z = 0;
					go.transform.localPosition = p;
					m_lineSpritesRow [(int)gridPos.x] [(int)gridPos.y] = go;
					dot = go;
				}
				if (type == 2 && m_prefabeLineDotEffect) {
					GameObject go = GameObject.Instantiate (m_prefabeLineDotEffect);
					if (board) {
						go.transform.SetParent (board, false);
					}
					go.GetComponent<ObjectTag> ().objectTag = 1;
					Vector3 p;
					m_board.GridIndexToBoardPosition ((int)gridPos.x, (int)gridPos.y, out p);

					// z is 1 here against 0 for plain dots, giving the two dots different depths.
					p.z = 1f;
					go.transform.localPosition = p;
					m_lineSpritesCol [(int)gridPos.x] [(int)gridPos.y] = go;
					dot = go;
				}
			} else {
				// Reuse path: re-show the existing dot and count one more user. Only the plain dot
				// is moved back to its cell centre.
				if (type == 1) {
					if (m_lineSpritesRow [(int)gridPos.x] [(int)gridPos.y] != null) {
						m_lineSpritesRow [(int)gridPos.x] [(int)gridPos.y].SetActive (true);
						m_lineSpritesRow [(int)gridPos.x] [(int)gridPos.y].GetComponent<ObjectTag> ().objectTag++;
						dot = m_lineSpritesRow [(int)gridPos.x] [(int)gridPos.y];
						Vector3 p;
						m_board.GridIndexToBoardPosition ((int)gridPos.x, (int)gridPos.y, out p);
						m_lineSpritesRow [(int)gridPos.x] [(int)gridPos.y].transform.localPosition = p;
					}
				} else if (type == 2) {
					if (m_lineSpritesCol [(int)gridPos.x] [(int)gridPos.y] != null) {
						m_lineSpritesCol [(int)gridPos.x] [(int)gridPos.y].SetActive (true);
						m_lineSpritesCol [(int)gridPos.x] [(int)gridPos.y].GetComponent<ObjectTag> ().objectTag++;
						dot = m_lineSpritesCol [(int)gridPos.x] [(int)gridPos.y];
					}

				}
			}
			return dot;
		}
		//隐藏重复的线
		private void lineArea_hideSameLine ()
		{
			for (int i = 0; i < m_gridVector.Count; i++) {
				if (m_gridVector [i].m_isShowLine) {
					Vector2 p0 = m_gridVector [i].GetComponent<GridInfoLine> ().gridIndex;
					Vector2 p1 = m_gridVector [i].GetComponent<GridInfoLine> ().gridIndex2;
					for (int j = 0; j < i; j++) {
						if (m_gridVector [j].m_isShowLine) {
							Vector2 pp0 = m_gridVector [j].GetComponent<GridInfoLine> ().gridIndex;
							Vector2 pp1 = m_gridVector [j].GetComponent<GridInfoLine> ().gridIndex2;
							if (p0.x == pp0.x && p0.y == pp0.y && p1.x == pp1.x && p1.y == pp1.y) {
								m_gridVector [i].ShowLine (false);	
								break;
							} else if (p1.x == pp0.x && p1.y == pp0.y && p0.x == pp1.x && p0.y == pp1.y) {
								m_gridVector [i].ShowLine (false);	
								break;
							}
						}
					}
				
				}
			}
		}

		/// <summary>
		/// Shows a cell's dots only while some shown line still ends there, and sets their tags to
		/// that count.
		/// </summary>
		private void lineArea_showDot (Vector2 gridIndex)
		{

			if (m_lineSpritesRow [(int)gridIndex.x] [(int)gridIndex.y] == null) {
				return;
			}
			List<Line> resGrid;
			bool t_canshow = lineArea_findLineByPoint (gridIndex, gridIndex, out resGrid, 3);

			m_lineSpritesRow [(int)gridIndex.x] [(int)gridIndex.y].SetActive (t_canshow);
			m_lineSpritesRow [(int)gridIndex.x] [(int)gridIndex.y].GetComponent<ObjectTag> ().objectTag = resGrid.Count;
			if (m_lineSpritesCol [(int)gridIndex.x] [(int)gridIndex.y] == null) {
				return;
			}
			m_lineSpritesCol [(int)gridIndex.x] [(int)gridIndex.y].SetActive (t_canshow);
			m_lineSpritesCol [(int)gridIndex.x] [(int)gridIndex.y].GetComponent<ObjectTag> ().objectTag = resGrid.Count;
		}


		//编辑时显示隐藏的格子点
		private void lineArea_creatMaskDot ()
		{
			// Mask dots are built only in edit mode, with a prefab set and a child named
			// "BoardDots".
			if (EditItem.Editinstance () == null || m_prefabeDot == null) {
				return;
			}
			Transform trans = transform.Find ("BoardDots");
			if (trans == null) {
				return;
			}
			// A populated container is left untouched, so dots are never duplicated.
			if (trans.childCount > 0) {
				return;
			}

			// Cells are centred on the origin. For example, 4 cells of size 1 give startX -2 and
			// dot centres -1.5, -0.5, 0.5 and 1.5.
			float startX = -m_board.m_gridCnt.x * m_board.m_gridSize.x * 0.5f;
			float startY = -m_board.m_gridCnt.y * m_board.m_gridSize.y * 0.5f;
			for (int x = 0; x < m_board.m_gridCnt.x; x++) {
				for (int y = 0; y < m_board.m_gridCnt.y; y++) {
					GameObject go = GameObject.Instantiate (m_prefabeDot);
					go.transform.SetParent (trans, false);
					Vector3 p = go.transform.localPosition;
					p.x = startX + m_board.m_gridSize.x * (x + 0.5f);
					p.y = startY + m_board.m_gridSize.y * (y + 0.5f);
					go.transform.localPosition = p;
				}
			}

		}

		/// <summary>
		/// Called after every endpoint move in edit mode. It returns false here, so any validation
		/// of the edited lines comes from a subclass override.
		/// </summary>
		virtual public bool lineArea_XXLineCheck ()
		{
			return false;
		}

	

	}
}
