/*
 * Runs a pipe-rotation puzzle on a Board. Every direct child with a GridInfo and a Pipe is
 * registered into a column-major grid of pipes, and the cells of start pipes are kept in a
 * separate key list. Taps reach a pipe's Press through the shared InputController. Each
 * EventGridClick broadcast makes CheckBoardState clear per-pipe marks and follow every start pipe
 * through CheckGridPath, a recursive walk over packed port digits, highlighting paths that reach
 * an End unbroken. A win stops further checks until ResetMe. While an EditItem exists, edit
 * handlers place, move, rotate and erase pipes, and GetMapInfo and GetAnswerInfo serialise the
 * grid; HintAnswer reads an answer string back.
 */
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.UI;
using UnityEngine;

using System.Collections.Generic;

namespace Game.Proj.Game
{
	/// <summary>
	/// Board supplies the grid size, the touch-to-cell mapping and cell positions; Awake needs it
	/// before the grid can be sized.
	/// </summary>
	[RequireComponent(typeof(Board))]
	public class PipeBoard : MonoBehaviour {

		public BoardType10208 m_boardType10208;

		private Board m_board;	
		private bool m_findAnswer;

		/// <summary>
		/// Indexed [x][y]: one inner list per column (m_gridCnt.x), each holding m_gridCnt.y cells;
		/// null means no pipe is registered at that cell.
		/// </summary>
		private List< List<Pipe> > m_gridInnerInfo;
		/// <summary>
		/// Start-pipe cells stored as x * 10 + y, e.g. cell (3, 4) is 34; CheckBoardState decodes
		/// with / 10 and % 10, so a key only round-trips while y is below 10.
		/// </summary>
		private List<int> m_gridHeader;

		/// <summary>
		/// Set during one start pipe's walk: m_exitEnd when an End with no outlets is reached,
		/// m_exitNoConnect when any branch breaks, leaves the board or meets an empty cell.
		/// CheckBoardState clears both before each walk and reads them afterwards.
		/// </summary>
		private bool m_exitEnd;
		private bool m_exitNoConnect;
		/// <summary>
		/// Key of the start pipe being walked, stamped on each pipe visited as m_curTmpHeader so
		/// its path can be highlighted afterwards.
		/// </summary>
		private int m_tmpCurCheckHeader;

		private Pipe m_touchTmpHeader;

		/// <summary>
		/// Edit-mode drag state: the pipe picked on press, whether it has been dragged since, and
		/// its cell at press time, used on release to snap it back or to clear its old cell.
		/// </summary>
		private Pipe m_editeSelectGrid;
		private bool m_isEditMove;
		private Vector2 m_selectGridOrignIndex;
		/// <summary>
		/// Set by HintAnswer so a hint applies once per reset; ResetMe clears it.
		/// </summary>
		private bool m_isOnHint;
		private bool m_isStarted;

		protected virtual void Awake () {
			Debug.Log ("PipeBoard Awake()......");
			// The Board is fetched first because ClearGridConnectInfo sizes the grid from
			// m_board.m_gridCnt.
			if (m_board == null)
				m_board = GetComponent<Board>();

			if (m_gridHeader == null)
				m_gridHeader = new List<int> ();

			ClearGridConnectInfo ();
			Debug.Log ("PipeBoard Awake() end......");
		}
		void OnDisable(){
			// RemoveTouch also switches the shared InputController off, so input stays off until
			// some board calls AddTouch.
			RemoveTouch();
		}

		// Only a board enabled again after Start takes its input back here: a new board's first
		// AddTouch waits for Start, after the board it replaces has switched input off.
		void OnEnable(){
			if (m_isStarted)
				AddTouch();
		}

		void Start(){
			// Paired with the RemoveListener in OnDestroy.
			EventCenter.AddListener<GridInfo> ((int)EventDefine.EventGridClick, OnPipeChange);
			AddTouch();	
			m_isStarted = true;
			// ResetMe registers the children and runs a first check, so a layout already solved
			// when placed wins at once.
			ResetMe ();
		}

		void OnDestroy(){
			EventCenter.RemoveListener<GridInfo> ((int)EventDefine.EventGridClick, OnPipeChange);
		}

		/// <summary>
		/// The game state is held at eTranEnter while the pipes re-register, so taps are ignored until
		/// the board is consistent again.
		/// </summary>
		public void ResetMe(){
			MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranEnter;
			m_isOnHint = false;
			m_findAnswer = false;
			m_isEditMove = false;
			m_editeSelectGrid = null;

			// Rebuilds the grid and start list from the current children, then checks once so
			// highlights match the layout.
			ConnectAllChildPipeToMe ();
			CheckBoardState ();
			MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranWaiteAnswer;
		}

		protected virtual void AddTouch () {
			Debug.Log ("PipeBoard OnEnable()......");
			// Switched back on here because RemoveTouch turns it off.
			if(!Singleton<InputController>.instance.isActiveAndEnabled){
				Singleton<InputController>.instance.enabled = true;
			}
			Singleton<InputController>.instance.pressed += Pressed;

			// Edit handlers are hooked only when an EditItem exists; RemoveTouch makes the same
			// check, so both must see the same answer for the handlers to be unhooked.
			if (EditItem.Editinstance () != null) {
				Singleton<InputController>.instance.pressed += PressedEdite;
				Singleton<InputController>.instance.dragged += DraggedEdite;
				Singleton<InputController>.instance.released += ReleasedEdite;
			}
			Debug.Log ("PipeBoard OnEnable()......end");
		}
		protected virtual void RemoveTouch () {
			Singleton<InputController>.instance.pressed -= Pressed;
			if (EditItem.Editinstance () != null) {
				Singleton<InputController>.instance.pressed -= PressedEdite;
				Singleton<InputController>.instance.dragged -= DraggedEdite;
				Singleton<InputController>.instance.released -= ReleasedEdite;
			}
			Singleton<InputController>.instance.enabled = false;

		}

		/// <summary>
		/// The first call builds m_gridCnt.x columns of m_gridCnt.y null cells; later calls only
		/// null the cells, keeping the sizes fixed then.
		/// </summary>
		void ClearGridConnectInfo(){
			Debug.Log ("PipeBoard ClearGridConnectInfo()......");
			if (m_gridInnerInfo == null) {
				m_gridInnerInfo = new List< List<Pipe> > ();
				for (int w = 0; w < m_board.m_gridCnt.x; w++) {
					List<Pipe> tmpList = new List<Pipe> ();
					m_gridInnerInfo.Add (tmpList);
					for (int h = 0; h < m_board.m_gridCnt.y; h++) {
						tmpList.Add (null);
					}
				}
			} else {
				for (int w = 0; w < m_gridInnerInfo.Count; w++) {

					for (int h = 0; h < m_gridInnerInfo [w].Count; h++) {
						m_gridInnerInfo [w] [h] = null;
					}
				}			
			}
			Debug.Log ("PipeBoard ClearGridConnectInfo() end......");
		}

		void ConnectAllChildPipeToMe(){
			ClearGridConnectInfo ();
			// The start list is emptied along with the grid, so a start pipe registered earlier is
			// not listed again.
			m_gridHeader.Clear ();
			// Only direct children are considered; each must carry a GridInfo, and
			// ConnectGridToBoard must accept it.
			for (int w = 0; w < transform.childCount; w++) {
				Transform tran = transform.GetChild (w);
				DoConnectGridToBoard (tran, true);
			}
		}

		protected void DoConnectGridToBoard(Transform tran , bool addToHead = true){
			if (tran && tran.GetComponent <GridInfo>()) {
				GridInfo gridInfo = tran.GetComponent <GridInfo> ();
				//游戏板自动记录相应的位置信息，在这里设置了，游戏板类型的话就不用判断再进行设置了
				if (m_board.ConnectGridToBoard (gridInfo, false) && gridInfo != null) {
					Pipe pipe = tran.GetComponent <Pipe> ();
					if (pipe) {
						// The cell comes from gridInfo.gridIndex after ConnectGridToBoard; a pipe
						// already registered at that cell is replaced in the grid.
						m_gridInnerInfo [(int)gridInfo.gridIndex.x] [(int)gridInfo.gridIndex.y] = pipe;
						pipe.ResetMe ();

						// An edit move takes a start pipe's old cell off the list before it comes
						// here, so the pipe is listed once, at its new cell.
						if (pipe.m_gridType == GridType10208.Heard && addToHead)
							m_gridHeader.Add ((int)((gridInfo.gridIndex.x) * 10 + gridInfo.gridIndex.y));
					}
				}
			}		
		}

		void OnPipeChange(GridInfo gridInfo)
		{
			// The clicked cell is only logged; the whole board is re-checked.
			Debug.Log ("PipeBoard OnPipeChagne:" + gridInfo.gridIndex.ToString ());
			CheckBoardState();
		}
		//水管路径检测
		private bool CheckGridPath(int widthIndex , int heightIndex ,int fromPort , int looplength){
			// Bounds the recursion: looplength rises by one per recursive call from a frame, and
			// later siblings see the raised value; past 300 the branch returns false without
			// setting either exit flag.
			if (looplength > 300) {
				return false;

			}
			int outPut;

			// fromPort is the port the flow enters by (-1 for a start pipe); GetConnectInfo
			// reports whether the pipe accepts it and gives its outlets in outPut as decimal
			// digits.
			bool isConnect = m_gridInnerInfo [widthIndex] [heightIndex].GetConnectInfo (fromPort, out outPut);
			Debug.Log ("pipe_checkGridPath [" + widthIndex + "," + heightIndex + "] inport:" + fromPort + " outport:" + outPut +" success state:" + isConnect);

			//水管没有通道，代表路径寻找断裂掉了
			if (isConnect == false) {
				m_exitNoConnect = true;
				return false;
			}

			//对此管道进行了此次检测，就直接退出
			if (m_gridInnerInfo [widthIndex] [heightIndex].CheckInfo (2, fromPort))
				return true;

			// Marks this entry port with code 3 and stamps the pipe with the current start key,
			// which the highlight pass later matches.
			m_gridInnerInfo [widthIndex] [heightIndex].CheckInfo(3 , fromPort);
			m_gridInnerInfo [widthIndex] [heightIndex].m_curTmpHeader = m_tmpCurCheckHeader;
			// An output of 0 means the pipe has no further outlets, so the branch stops here; only
			// an End sets m_exitEnd.
			if (outPut == 0) {
				if (m_gridInnerInfo [widthIndex] [heightIndex].m_gridType == GridType10208.Heard) {
					return true;
				} else {
					if (m_gridInnerInfo [widthIndex] [heightIndex].m_gridType == GridType10208.End) {
						m_exitEnd = true;
						return true;
					} else
						return true;

				}
			}
			// isSuccess ends as the result of the last outlet that recursed or met an empty cell;
			// outlets leaving the board only set m_exitNoConnect.
			bool isSuccess = true;
			// Picks the place of outPut's leading digit so ports are read most-significant first:
			// outPut 24 gives place 10, then port 2 with remainder 4, then place 1 and port 4.
			int portDigitPlace = 0;
			if (outPut >= 100)
				portDigitPlace = 100;
			else if (outPut >= 10)
				portDigitPlace = 10;
			else if (outPut > 0)
				portDigitPlace = 1;

			int port;
			while (portDigitPlace > 0) {
				port = Mathf.FloorToInt (outPut / portDigitPlace);
				outPut = outPut % portDigitPlace;

				// Each digit is passed through CheckPort and its result is what is tested and
				// followed; a result of 0, or one already answering code 2, is skipped.
				port = m_gridInnerInfo [widthIndex] [heightIndex].CheckPort (port);
				portDigitPlace = Mathf.FloorToInt (portDigitPlace / 10);

				if (m_gridInnerInfo [widthIndex] [heightIndex].CheckInfo (2, port) || port == 0) {
					continue;
				}

				m_gridInnerInfo [widthIndex] [heightIndex].CheckInfo (3, port);

				int nextIndexW = 0;
				int nextIndexH = 0;

				// Ports 1 to 4 step to the cells at y - 1, x - 1, y + 1 and x + 1, and the
				// neighbour is entered by the opposite port (1 pairs with 3, 2 with 4). A step off
				// the board marks the walk broken and moves to the next outlet.
				if (port == 1) {
					nextIndexW = widthIndex;
					nextIndexH = heightIndex - 1;
					port = 3;

					if (nextIndexH < 0) {
						Debug.Log ("out of board [" + nextIndexW + "," + nextIndexH + "]!");
						m_exitNoConnect = true;
						continue;
					}


				} else if (port == 2) {
					nextIndexW = widthIndex - 1;
					nextIndexH = heightIndex;
					port = 4;

					if (nextIndexW < 0) {
						Debug.Log ("out of board [" + nextIndexW + "," + nextIndexH + "]!");
						m_exitNoConnect = true;
						continue;
					}

				} else if (port == 3) {
					nextIndexW = widthIndex;
					nextIndexH = heightIndex + 1;
					port = 1;

					if (nextIndexH >= m_board.m_gridCnt.y){
						Debug.Log ("out of board [" + nextIndexW + "," + nextIndexH + "]!");
						m_exitNoConnect = true;
						continue;
					}
				} else if (port == 4) {
					nextIndexW = widthIndex + 1;
					nextIndexH = heightIndex;
					port = 2;

					if (nextIndexW >= m_board.m_gridCnt.x) {
						Debug.Log ("out of board [" + nextIndexW + "," + nextIndexH + "]!");
						m_exitNoConnect = true;
						continue;
					}

				}
				// An empty neighbour breaks the walk; otherwise the neighbour is walked from the
				// opposite port.
				if (m_gridInnerInfo [nextIndexW] [nextIndexH] != null) {
					isSuccess = CheckGridPath (nextIndexW, nextIndexH, port, ++looplength);
				} else {
					m_exitNoConnect = true;
					Debug.Log ("Next Grid[" + nextIndexW + "," + nextIndexH + "] Not Exit Grid Target!");
					isSuccess = false;
				}
			}

			return isSuccess;
		}

		/// <summary>
		/// Returns true only when this call finds a win. After a win it returns false at once until
		/// ResetMe clears m_findAnswer; isHint only lengthens the delay before MapBoard's win.
		/// </summary>
		private bool CheckBoardState(bool isHint = false){

			//已经找到过答案了
			if (m_findAnswer) {
				return false;
			}

			bool isCheck = false;

			// Clears every registered pipe with code 1 and removes its start key and highlight, so
			// each check starts from fresh marks.
			for (int w = 0; w < m_board.m_gridCnt.x; w++) {
				for (int h = 0; h < m_board.m_gridCnt.y; h++) {
					if (m_gridInnerInfo [w] [h] != null) {
						m_gridInnerInfo [w] [h].CheckInfo(1,0);
						m_gridInnerInfo [w] [h].m_curTmpHeader = -1;
						m_gridInnerInfo [w] [h].Highlight (false);
					}

				}
			}

			// Starts true, so with no start pipes listed the outcome rests only on the all-pipes
			// pass below.
			bool isWin = true;

			//遍历所有开始管子，并进行路径选择
			for(int i=0;i < m_gridHeader.Count;i++){
				// Decodes the key written by DoConnectGridToBoard, e.g. 34 gives cell (3, 4).
				int wIndex = Mathf.FloorToInt (m_gridHeader [i] / 10);
				int hIndex = m_gridHeader [i] % 10;

				//当前管道不存在或者是已经选择过了的
				if (m_gridInnerInfo [wIndex] [hIndex] == null||m_gridInnerInfo[wIndex][hIndex].CheckInfo(6 , 0)) {
					continue;
				}

				isCheck = true;

				int fromPort = -1;

				int looplength = 0;
				m_exitEnd = false;
				m_exitNoConnect = false;
				m_tmpCurCheckHeader = m_gridHeader [i];

				Debug.Log ("XXXXXX  check path from header[" + wIndex + "," + hIndex + "]");
				m_touchTmpHeader = m_gridInnerInfo [wIndex] [hIndex];
				// The return value alone does not decide the walk: a missing End or any break
				// below turns it into a failure.
				isCheck = CheckGridPath (wIndex , hIndex , fromPort , looplength);
				if (m_exitEnd == false) {
					Debug.Log ("check path m_exitEnd == false");
					isCheck = false;
				}
				if (m_exitNoConnect == true) {
					Debug.Log ("check path m_exitNoConnect == true");
					isCheck = false;
				}

				//选择成功
				if (!m_exitNoConnect && m_exitEnd) {					
					// Highlights every pipe stamped with this start key during the walk.
					for (int w = 0; w < m_board.m_gridCnt.x; w++) {
						for (int h = 0; h < m_board.m_gridCnt.y; h++) {
							if (m_gridInnerInfo [w] [h] != null && m_gridInnerInfo[w][h].m_curTmpHeader == m_tmpCurCheckHeader) {
								m_gridInnerInfo [w] [h].Highlight (true);
							}
						}
					}
				}

				//有路径选择不成功的，就没有赢
				if (!isCheck)
					isWin = false;

			} //选择管子结束

			// Even when every walk succeeded, any registered pipe for which CheckInfo(6, 0) is
			// false blocks the win.
			if (isWin) {
				for (int w = 0; w < m_board.m_gridCnt.x; w++) {
					for (int h = 0; h < m_board.m_gridCnt.y; h++) {
						if ((m_gridInnerInfo [w] [h] != null )&& m_gridInnerInfo[w][h].CheckInfo(6 , 0)==false) {
							isWin = false;
						}
					}
				}
				//检查所有管子是否经过检测
				Debug.Log ("Check Pipe Is All Check...");
			}

			if (isWin) {
				// Set before the delayed win so later clicks skip the check.
				m_findAnswer = true;
				Debug.Log ("Check Pipe Win...");
				if(isHint){
					MapBoard.instanceMe().WinGameDelay(0.8f);
				}
				else
					MapBoard.instanceMe().WinGameDelay(0.5f);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Instantiates the prefab MapBoard returns for typeId as a child at the cell's board
		/// position; an id with no prefab creates nothing. Pass doConnect false when ResetMe will
		/// register all children later, as map loading does.
		/// </summary>
		public void CreatePipe(int typeId ,int gridIndexX ,int gridIndexY ,int rotateFactor ,bool doConnect){
			GameObject objectItem = null;
			MapBoard.instanceMe().GetGridPrefabe (typeId, out objectItem);

			if (objectItem) {
				GameObject newObject = Instantiate (objectItem);
				// SetParent with false keeps local values, so the localPosition set next is
				// relative to the board.
				newObject.transform.SetParent (transform , false);

				Vector3 vec3Position = Vector3.zero;
				m_board.GridIndexToBoardPosition (gridIndexX, gridIndexY, out vec3Position);
				newObject.transform.localPosition = vec3Position;
				//设置方向
				Pipe pipe = newObject.GetComponent <Pipe> ();
				if (pipe) {
					// The given rotation is kept as the pipe's original factor as well as applied,
					// with false passed to ChangeRotateState.
					pipe.m_orignRotateFactor = rotateFactor;
					pipe.ChangeRotateState (rotateFactor, false);
				}

				if (doConnect) {
					DoConnectGridToBoard (newObject.transform, true);
				}
			}				
		}


		/// <summary>
		/// Picks the pipe under the touch for a possible drag; a press off the board or on an empty
		/// cell leaves nothing selected, and the drag flag is cleared either way.
		/// </summary>
		public void PressedEdite (PointerActionInfo pointerActionInfo)
		{
			if (EditItem.Editinstance () == null)
				return;

			Vector2 vec2State = Vector2.zero;
			Vector3 vec23Position = Vector3.zero;
			int widthIndex = 0;
			int heightIndex = 0;
			Vector2 vec2Offset = Vector2.zero;

			if (EditItem.Editinstance ().IsEditeModel ()) {
				bool isTouchBoard = m_board.TouchBoard (pointerActionInfo, out vec2State, out vec23Position, out widthIndex, out heightIndex, out vec2Offset);
				Debug.Log ("PipeBoard PressedEdite [" + widthIndex + "," + heightIndex + "]......res:" + isTouchBoard);

				vec2State.x -= transform.localPosition.x;
				vec2State.y -= transform.localPosition.y;

				m_editeSelectGrid = null;
				m_isEditMove = false;

				if (isTouchBoard && m_gridInnerInfo [widthIndex] [heightIndex] != null) {
					m_editeSelectGrid = m_gridInnerInfo [widthIndex] [heightIndex];
					m_selectGridOrignIndex.x = widthIndex;
					m_selectGridOrignIndex.y = heightIndex;
				}

			}
		}

		public void DraggedEdite (PointerActionInfo pointerActionInfo)
		{
			if (EditItem.Editinstance () == null)
				return;

			Vector2 vec2State = Vector2.zero;
			Vector3 vec23Position = Vector3.zero;
			int widthIndex = 0;
			int heightIndex = 0;
			Vector2 vec2Offset = Vector2.zero;

			if (EditItem.Editinstance ().IsEditeModel ()) {
				bool isTouchBoard = m_board.TouchBoard (pointerActionInfo, out vec2State, out vec23Position, out widthIndex, out heightIndex, out vec2Offset);
				Debug.Log ("PipeBoard DraggedEdite [" + widthIndex + "," + heightIndex + "]......res:" + isTouchBoard);

				// Touch position is made relative to the board's local position, matching the
				// pipes' localPosition.
				vec2State.x -= transform.localPosition.x;
				vec2State.y -= transform.localPosition.y;

				if (isTouchBoard) {
					if (m_editeSelectGrid) {
						// The pipe follows the touch with z set to -1; m_isEditMove turns the
						// coming release into a move instead of a tap.
						Vector3 tmpLocalPos = vec2State;
						tmpLocalPos.z = -1;
						m_editeSelectGrid.transform.localPosition = tmpLocalPos;
						m_isEditMove = true;
					}
				}
			}
		}

		/// <summary>
		/// After a drag, a drop on an empty cell moves the pipe there and any other drop puts it
		/// back; dropping on its own cell counts as occupied, since it is still registered there.
		/// Without a drag the release is a tap that erases, places or rotates.
		/// </summary>
		public void ReleasedEdite (PointerActionInfo pointerActionInfo)
		{
			if (EditItem.Editinstance () == null)
				return;

			Vector2 vec2State = Vector2.zero;
			Vector3 vec23Position = Vector3.zero;
			int widthIndex = 0;
			int heightIndex = 0;
			Vector2 vec2Offset = Vector2.zero;

			if (EditItem.Editinstance ().IsEditeModel ()) {
				bool isTouchBoard = m_board.TouchBoard (pointerActionInfo, out vec2State, out vec23Position, out widthIndex, out heightIndex, out vec2Offset);
				vec2State.x -= transform.localPosition.x;
				vec2State.y -= transform.localPosition.y;

				Debug.Log ("PipeBoard ReleasedEdite [" + widthIndex + "," + heightIndex + "]......res:" + isTouchBoard);

				if (isTouchBoard) {
					if (m_isEditMove) {
						if (m_gridInnerInfo [widthIndex] [heightIndex] == null) {
							// The old cell is emptied here; the pipe's new cell is whatever
							// ConnectGridToBoard reports for it.
							m_gridInnerInfo [(int)m_selectGridOrignIndex.x] [(int)m_selectGridOrignIndex.y] = null;
							m_gridHeader.Remove ((int)(m_selectGridOrignIndex.x * 10 + m_selectGridOrignIndex.y));
							DoConnectGridToBoard (m_editeSelectGrid.transform, true);
						} else {
							Vector3 tmpBoardPos = Vector3.zero;
							m_board.GridIndexToBoardPosition((int)m_selectGridOrignIndex.x, (int)m_selectGridOrignIndex.y, out tmpBoardPos);
							m_editeSelectGrid.transform.localPosition = tmpBoardPos;
						}
					} else {
						bool isRight = false;
						// A right mouse button (id 1) release erases the same way as the eraser
						// prefab id 114.
						if (Input.mousePresent && ((MouseButtonInfo)pointerActionInfo).mouseButtonId == 1)
							isRight = true;

						//擦除
						if ((EditItem.Editinstance ().PrefabeId == 114)||isRight) {
							if (m_gridInnerInfo [widthIndex] [heightIndex] != null) {
								Destroy (m_gridInnerInfo [widthIndex] [heightIndex].gameObject);
								m_gridInnerInfo [widthIndex] [heightIndex] = null;
							}
						} else {
							if (m_gridInnerInfo [widthIndex] [heightIndex] == null) {
								// New pieces start with rotation factor 1 and are registered at
								// once.
								CreatePipe (EditItem.Editinstance ().PrefabeId, widthIndex, heightIndex, 1, true);
							} else {
								m_gridInnerInfo [widthIndex] [heightIndex].EditorRotatePipe ();
							}
						}
					}
				} else {
					//设置回去
					if (m_isEditMove) {						
						Vector3 tmpBoardPos = Vector3.zero;
						m_board.GridIndexToBoardPosition((int)m_selectGridOrignIndex.x, (int)m_selectGridOrignIndex.y, out tmpBoardPos);
						m_editeSelectGrid.transform.localPosition = tmpBoardPos;
					}
					m_editeSelectGrid = null;
				}
			}
		}


		/// <summary>
		/// Forwards a play-mode tap to the pipe in the touched cell. TouchBoard's return value is
		/// not read, so the indices are bounds-checked before indexing.
		/// </summary>
		public void Pressed(PointerActionInfo pointerActionInfo){
			//关卡状态不是游戏行
			if (MapBoard.instanceMe ().m_gameState != GameTranLayerState.eTranWaiteAnswer)
				return;
			//编辑器模式下不用再进行相应的判断了
			if (EditItem.Editinstance () != null && EditItem.Editinstance ().IsEditeModel ())
				return;

			//触摸到ui的时候不去进行逻辑，重置为入手
			if (pointerActionInfo.startedOverUI)
				return;

			Vector2 vec2TouchPos = Vector2.zero;
			Vector3 vec3Position = Vector3.zero;
			int widthIndex = 0;
			int heightIndex = 0;
			Vector2 vec2Offset = Vector2.zero;
			m_board.TouchBoard (pointerActionInfo, out vec2TouchPos, out vec3Position, out widthIndex, out heightIndex, out vec2Offset);
			Debug.Log ("PipeBoard press:[" + widthIndex + "," + heightIndex + "]......");

			if (widthIndex >= 0 && widthIndex < m_board.m_gridCnt.x && heightIndex >= 0 && heightIndex < m_board.m_gridCnt.y
				&& m_gridInnerInfo [widthIndex] [heightIndex] != null) {
				m_gridInnerInfo [widthIndex] [heightIndex].Press ();
			}
		}

		/// <summary>
		/// Writes one record per registered pipe in column order: simple type id, x and y via
		/// GetPosToStr, then m_tmpRotateFactor; UpZipMap reads these back as four-character
		/// records. A type missing from m_typeToSimpleMapId appends nothing, since TryGetValue
		/// leaves null.
		/// </summary>
		public void GetMapInfo(out string mapInfo){
			string retMapInfo = "";
			string temp = "";
			for (int i = 0; i < m_gridInnerInfo.Count; i++) {				
				for (int j = 0; j < m_gridInnerInfo [i].Count; j++) {
					if(m_gridInnerInfo[i][j]!= null){						
						Pipe pipeTmp = m_gridInnerInfo[i][j];
						string simpleId;
						Map10208.Mapinstance().m_typeToSimpleMapId.TryGetValue(pipeTmp.m_gridType , out simpleId);
						retMapInfo += simpleId;

						GridInfo gridInfo = pipeTmp.GetComponent<GridInfo>();
						if(gridInfo){
							MapManager.GetInstance().GetPosToStr((int)gridInfo.gridIndex.x , out temp);
							retMapInfo += temp;

							MapManager.GetInstance().GetPosToStr((int)gridInfo.gridIndex.y , out temp);
							retMapInfo += temp;
						}

						// temp is reset so only the rotation is appended, not the last position
						// text.
						temp = "";
						temp += pipeTmp.m_tmpRotateFactor;
						retMapInfo += temp;

					}
				}
			}
			mapInfo = retMapInfo;
		}
		/// <summary>
		/// One character per cell in the same [x][y] order, with 9 marking an empty cell, so
		/// positions line up with HintAnswer's decoding.
		/// </summary>
		public void GetAnswerInfo(out string mapInfo){
			string retMapInfo = "";
			for (int i = 0; i < m_gridInnerInfo.Count; i++) {
				for (int j = 0; j < m_gridInnerInfo [i].Count; j++) {
					if(m_gridInnerInfo[i][j]!= null){
						retMapInfo += m_gridInnerInfo[i][j].m_tmpRotateFactor;
					}
					else
						retMapInfo += "9";
				}
			}
			mapInfo = retMapInfo;
		}
		/// <summary>
		/// Applies an answer string once per reset, only while waiting for an answer. Character i
		/// maps to x = i / y count and y = i % y count; with 5 rows, i = 7 is cell (1, 2). Digits 1
		/// to 4 go through CheckRotateFactor before rotating; empty cells and other digits are
		/// skipped.
		/// </summary>
		public void HintAnswer(string answerInfo){
			if (m_isOnHint)
				return;
			if (MapBoard.instanceMe().m_gameState == GameTranLayerState.eTranWaiteAnswer){
				m_isOnHint = true;
				int paramLen = 0;
				int wIndex;
				int hIndex;
				int rotateFactor;
				while (paramLen < answerInfo.Length) {
					// GetAnswerInfo writes a whole column (y count cells) per x, so the y count is
					// the stride.
					wIndex = (int)(paramLen / m_board.m_gridCnt.y);
					hIndex = paramLen % (int)m_board.m_gridCnt.y;

					if (m_gridInnerInfo [wIndex] [hIndex] == null) {
						paramLen++;
						continue;
					}

					rotateFactor = int.Parse (answerInfo.Substring (paramLen, 1));
					if (rotateFactor == 1) {
						int outFactor = m_gridInnerInfo [wIndex] [hIndex].CheckRotateFactor (1);
						m_gridInnerInfo [wIndex] [hIndex].ChangeRotateState (outFactor , true);
					} else if (rotateFactor == 2) {
						int outFactor = m_gridInnerInfo [wIndex] [hIndex].CheckRotateFactor (2);
						m_gridInnerInfo [wIndex] [hIndex].ChangeRotateState (outFactor , true);
					} else if (rotateFactor == 3) {
						int outFactor = m_gridInnerInfo [wIndex] [hIndex].CheckRotateFactor (3);
						m_gridInnerInfo [wIndex] [hIndex].ChangeRotateState (outFactor , true);
					} else if (rotateFactor == 4) {
						int outFactor = m_gridInnerInfo [wIndex] [hIndex].CheckRotateFactor (4);
						m_gridInnerInfo [wIndex] [hIndex].ChangeRotateState (outFactor , true);
					}				
					paramLen++;
				}

				// The hint is charged and coins refreshed whether or not this check finds a win.
				CheckBoardState (true);
				DataManager.GetInstance ().doHint ();
				EventCenter.Broadcast ((int)EventDefine.EventRefreshCoin);
			}
		}
		/// <summary>
		/// Gives each registered pipe a random rotation without re-checking the board. factor is 0
		/// to 3, or 4 when Random.Range returns its inclusive maximum, and 0 becomes 4, so
		/// CheckRotateFactor receives 2 to 5.
		/// </summary>
		public void DoRadomPipe(){
			for (int i = 0; i < m_gridInnerInfo.Count; i++) {
				for (int j = 0; j < m_gridInnerInfo [i].Count; j++) {

					if(m_gridInnerInfo[i][j]!= null){
						int rotateFactor = 0;
						int factor = Mathf.FloorToInt(Random.Range(0f,1f)*4f);
						if(factor == 0)
							factor = 4;
						rotateFactor += factor;
						int outFactor = m_gridInnerInfo[i][j].CheckRotateFactor (1+rotateFactor);
						m_gridInnerInfo[i][j].ChangeRotateState (outFactor , true);
					}
				}
			}
		}
	}
}
