/*
 * Checks the event centre, the binary save helper, mouse input and the board, line, area and digit
 * components by driving the engine host. Pointer input is set with EngineHost.SetMouse, and an
 * EngineHost.Step then advances a frame so the game sees it. Board tests build their objects
 * inside the nested Scene. Scene supplies the input, map and sound objects when they are absent
 * and destroys everything it created when disposed. LineBoard and AreaBoard subclass the game's
 * boards to count presses and to reach their protected members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Game;
using Game.Proj.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another. These tests need that because
    /// they share the engine's objects, roots and input state.
    /// </summary>
    [Collection("Engine")]
    public class BaseTests
    {
        [Fact]
        public void EventCenterAddsBroadcastsAndRemovesByCode()
        {
            List<string> heard = new List<string>();
            CallBack<int, string> two = (n, s) => heard.Add(n + s);
            CallBack none = () => heard.Add("none");
            EventCenter.AddListener(70001, two);
            EventCenter.AddListener(70002, none);
            EventCenter.Broadcast(70001, 5, "x");
            EventCenter.Broadcast(70002);
            // A code with no listener must be a silent no-op.
            EventCenter.Broadcast(70003);
            EventCenter.RemoveListener(70001, two);
            // This is sent after removal, so "6y" must not be heard.
            EventCenter.Broadcast(70001, 6, "y");
            Assert.Equal(new[] { "5x", "none" }, heard);
        }

        [Fact]
        public void EventCenterRefusesAnotherDelegateTypeOnOneCode()
        {
            CallBack<int> one = n => { };
            EventCenter.AddListener(70010, one);
            // A code keeps the delegate type of its first listener, so adding or broadcasting
            // another signature on it must throw.
            Assert.ThrowsAny<Exception>(() => EventCenter.AddListener<string>(70010, s => { }));
            Assert.ThrowsAny<Exception>(() => EventCenter.Broadcast(70010, "wrong"));
            EventCenter.RemoveListener(70010, one);
            // With its only listener gone, removing the same listener again must throw rather than
            // pass quietly.
            Assert.ThrowsAny<Exception>(() => EventCenter.RemoveListener(70010, one));
        }

        [Fact]
        public void BinarySaveFileReadsBackOnlyTheCallersTypes()
        {
            // A fresh file name in the temp folder on each run.
            string path = Path.Combine(Path.GetTempPath(), "SaveDetail" + Guid.NewGuid().ToString("N") + ".txt");
            GameSaveDataManager.DetailData level = new GameSaveDataManager.DetailData();
            level.levelId = 3;
            level.star = 2;
            DataSaverHelper.ObjectSaveToTxt(new Dictionary<int, List<GameSaveDataManager.DetailData>> { { 1201, new List<GameSaveDataManager.DetailData> { level } } }, path);
            var read = (Dictionary<int, List<GameSaveDataManager.DetailData>>)DataSaverHelper.TxtReadToObject(path, typeof(GameSaveDataManager.DetailData));
            Assert.Equal(2, read[1201][0].star);
            // The same file now holds a Hashtable, which is not among the types passed to the
            // reader, so reading it must fail.
            DataSaverHelper.ObjectSaveToTxt(new System.Collections.Hashtable { { "levelId", 3 } }, path);
            Assert.Throws<SerializationException>(() => DataSaverHelper.TxtReadToObject(path, typeof(GameSaveDataManager.DetailData)));
            File.Delete(path);
        }

        [Fact]
        public void InputControllerTurnsTheMouseIntoPressDragAndRelease()
        {
            InputController input = new GameObject("Input").AddComponent<InputController>();
            List<string> seen = new List<string>();
            input.pressed += p => seen.Add("press " + p.currentPosition + " over UI " + p.startedOverUI);
            input.dragged += p => seen.Add("drag " + p.currentPosition);
            input.released += p => seen.Add("release " + p.currentPosition + " button " + ((MouseButtonInfo)p).mouseButtonId);
            EngineHost.SetMouse(true, new Vector2(100, 200)); EngineHost.Step();
            // A frame held without moving must raise no drag.
            EngineHost.Step();
            // Two pixels of movement already count as a drag.
            EngineHost.SetMouse(true, new Vector2(102, 200)); EngineHost.Step();
            EngineHost.SetMouse(true, new Vector2(112, 200)); EngineHost.Step();
            // Release reports the position of the frame in which the button came up, and button 0
            // for the left mouse button.
            EngineHost.SetMouse(false, new Vector2(112, 210)); EngineHost.Step();
            Assert.Equal(new[]
            {
                "press (100.0, 200.0) over UI False",
                "drag (102.0, 200.0)",
                "drag (112.0, 200.0)",
                "release (112.0, 210.0) button 0",
            }, seen);
        }
            // What the board parts reach (input, map, sound): made where missing, destroyed after the test with
        // the objects added, those first.
        sealed class Scene : IDisposable
        {
            readonly List<GameObject> m_added = new List<GameObject>(), m_made = new List<GameObject>();

            public Scene()
            {
                // Each object is made only when none exists, so one left by another test is reused
                // and is not destroyed here.
                if (!InputController.instanceExists) Make<InputController>();
                if (!MapHelper.instanceExists) Make<MapBoard>();
                if (!SoundManager.instanceExists) Make<SoundManager>();
            }

            /// <summary>
            /// Names the object after the component type and keeps it for Dispose.
            /// </summary>
            public T Make<T>() where T : Component
            {
                GameObject go = new GameObject(typeof(T).Name);
                m_made.Add(go);
                return go.AddComponent<T>();
            }

            public GameObject Add(string name)
            {
                GameObject go = new GameObject(name);
                m_added.Add(go);
                return go;
            }

            // A board of unit cells centred on the origin.
            public GameObject Board(int columns, int rows)
            {
                GameObject go = Add("Board");
                Board board = go.AddComponent<Board>();
                board.m_gridCnt = new Vector2(columns, rows);
                board.m_gridSize = new Vector2(1, 1);
                return go;
            }

            public void Dispose()
            {
                foreach (GameObject go in m_added) GameObject.Destroy(go);
                // Destroy only queues the object; stepping a frame carries the destruction out.
                // This way the added objects are gone before the objects they reach.
                EngineHost.Step();
                foreach (GameObject go in m_made) GameObject.Destroy(go);
                EngineHost.Step();
            }
        }

        /// <summary>
        /// Counts presses in place of the base press handling, and opens protected steps to the
        /// tests.
        /// </summary>
        class LineBoard : BoardLineArea
        {
            public int presses;
            public override void Pressed(PointerActionInfo pointerActionInfo) { presses++; }
            public void Add(Line line) { DoConnectGridToBoard(line); }
            // A pointer event at the centre of cell (x,0) of a 3x1 board.
            public void Touch(int action, int x) { m_lastMoveStep = new Vector2(x, 0); lineArea_boardTouchGameOneLine(action, new Vector2(x - 1, 0)); }
        }

        /// <summary>
        /// Counts presses the same way; Add puts an area straight into m_gridVector.
        /// </summary>
        class AreaBoard : BoardArea
        {
            public int presses;
            public override void Pressed(PointerActionInfo pointerActionInfo) { presses++; }
            public void Add(GridPolygon area) { m_gridVector.Add(area); }
        }

        // The application manager without its start-up (catalogue, frame rate): digit rows read only loadFromAb.
        class App : ApplicationManager { protected override void Awake() { instance = this; } }

        /// <summary>
        /// Corners[i] goes with Cells[i]: cell (0,0) with (-1,-1), and cell (1,1) with (0,0).
        /// </summary>
        static readonly Vector3[] Corners = { new Vector3(-1, -1, 0), new Vector3(0, -1, 0), new Vector3(0, 0, 0), new Vector3(-1, 0, 0) };
        static readonly List<Vector2> Cells = new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };

        // A square area on the centres of cells (0,0)-(1,1) of a 3x3 board.
        static GridPolygon Square(GameObject board)
        {
            GridPolygon area = new GameObject("Area").AddComponent<GridPolygon>();
            area.transform.SetParent(board.transform, false);
            area.m_board = board.GetComponent<Board>();
            area.SetAreaInfo(Corners.ToList(), Cells);
            area.CreateAreaPoint(-1);
            return area;
        }

        /// <summary>
        /// Only the position is set; other fields keep their defaults.
        /// </summary>
        static PointerActionInfo At(float x, float y) { return new PointerActionInfo { currentPosition = new Vector2(x, y) }; }

        [Fact]
        public void BoardPlacesTopLeftRowsInsideAndTheHexBoardRefusesPointsOffIt()
        {
            using (Scene scene = new Scene())
            {
                // Cell (0,0) counts from the top left. With three unit columns and rows centred on
                // the origin, its centre is at x -1, y 1.
                scene.Board(3, 3).GetComponent<Board>().GridIndexToBoardPositionTL(0, 0, out Vector3 topLeft);
                Assert.Equal(new Vector3(-1, 1, -1), topLeft);
                BoardSix six = scene.Add("Six").AddComponent<BoardSix>();
                six.m_gridCnt = new Vector2(3, 3);
                six.m_gridSize = new Vector2(1, 1);
                // The board's centre lies on the hex board.
                Assert.True(six.CheckPointToBoard(new Vector3(0, 0, 0), out Vector3 pos, out Vector2 cell));
                // The upper-left corner of cell (1,2) in the top row: no row above it, so the cell is kept and refused.
                // Then a point right of the board.
                Assert.False(six.CheckPointToBoard(new Vector3(-0.4f, 2.3f, 0), out pos, out cell));
                Assert.Equal(new Vector2(1, 2), cell);
                Assert.False(six.CheckPointToBoard(new Vector3(3.2f, 0, 0), out pos, out cell));
            }
        }

        [Fact]
        public void LineAndAreaBoardsTakeInputAgainWhenEnabledAgain()
        {
            using (Scene scene = new Scene())
            {
                LineBoard line = scene.Board(3, 1).AddComponent<LineBoard>();
                AreaBoard area = scene.Board(3, 1).AddComponent<AreaBoard>();
                // One frame first, so both boards have started before they are switched off and
                // on.
                EngineHost.Step();
                line.enabled = false; area.enabled = false;
                line.enabled = true; area.enabled = true;
                // The middle of the 720 by 1280 screen the engine reports.
                EngineHost.SetMouse(true, new Vector2(360, 640)); EngineHost.Step();
                EngineHost.SetMouse(false, new Vector2(360, 640)); EngineHost.Step();
                // Exactly one press each: after re-enabling, each board listens again, and only
                // once.
                Assert.Equal(new[] { 1, 1 }, new[] { line.presses, area.presses });
            }
        }

        [Fact]
        public void LineBoardTracesWithoutTheSecondMarkerAndAResetDropsTheOldPath()
        {
            using (Scene scene = new Scene())
            {
                LineBoard board = scene.Board(3, 1).AddComponent<LineBoard>();
                // m_boardGame and the dot template both point at this board or an object under it,
                // so nothing outside the test is needed.
                board.m_boardGame = board.gameObject;
                board.m_prefabeLineDot = new GameObject("Dot");
                board.m_prefabeLineDot.AddComponent<ObjectTag>();
                board.m_prefabeLineDot.transform.SetParent(board.transform, false);
                // Segments (0,0)-(1,0) and (1,0)-(2,0).
                Line[] lines = new Line[2];
                for (int i = 0; i < 2; i++)
                {
                    lines[i] = new GameObject("Line").AddComponent<Line>();
                    lines[i].transform.SetParent(board.transform, false);
                    lines[i].m_gridLength = 1;
                    lines[i].GetComponent<GridInfoLine>().gridIndex = new Vector2(i, 0);
                    lines[i].GetComponent<GridInfoLine>().gridIndex2 = new Vector2(i + 1, 0);
                    board.Add(lines[i]);
                }
                // Reset once all lines are added, before the first stroke.
                board.ResetMe();
                // Down on (0,0) and a move to (1,0) trace the first segment.
                board.Touch(PointerState.Down, 0); board.Touch(PointerState.Move, 1);
                Assert.True(lines[0].HasDrawed());
                // After a reset, a press released on its start dot drops that stroke, so the next starts at (2,0).
                board.ResetMe();
                board.Touch(PointerState.Down, 0); board.Touch(PointerState.Up, 0);
                // Going from (2,0) to (1,0) traces the second segment backwards. The first segment
                // must stay undrawn, so the reset also cleared the earlier stroke.
                board.Touch(PointerState.Down, 2); board.Touch(PointerState.Move, 1);
                Assert.Equal(new[] { false, true }, lines.Select(l => l.HasDrawed()));
            }
        }

        [Fact]
        public void AreaEditorLetsGoOfAnAreaReleasedOffTheBoard()
        {
            using (Scene scene = new Scene())
            {
                // Made through Make, so it is destroyed after the board in Dispose.
                scene.Make<EditItem>().PrefabeId = 102;
                GameObject go = scene.Board(3, 3);
                AreaBoard board = go.AddComponent<AreaBoard>();
                GridPolygon area = Square(go);
                board.Add(area);
                // Press inside the square, drag it right, release right of the board.
                board.lineArea_boardTouchActionArea(1, At(310, 590));
                board.lineArea_boardTouchActionArea(2, At(380, 590));
                board.lineArea_boardTouchActionArea(3, At(900, 590));
                // Wherever the square ended up, it must no longer follow the pointer.
                Vector3 left = area.transform.localPosition;
                // A press on an empty cell and a drag move nothing.
                board.lineArea_boardTouchActionArea(1, At(460, 740));
                board.lineArea_boardTouchActionArea(2, At(500, 740));
                // An unchanged position shows the square was let go when it was released off the
                // board.
                Assert.Equal(left, area.transform.localPosition);
            }
        }

        [Fact]
        public void AreaResetRestoresItsCornersOnceAndRedrawsThem()
        {
            using (Scene scene = new Scene())
            {
                GridPolygon area = Square(scene.Board(3, 3));
                // A second SetAreaInfo on the same area; the reset must still give the four
                // corners once, not twice over.
                area.SetAreaInfo(Corners.ToList(), Cells);
                // Corner (0,0) dragged, not yet released.
                area.AreaPointChange(1, new Vector2(0, 0));
                area.AreaPointChange(2, new Vector2(0.6f, 0.4f));
                // Reset in the middle of the drag, before any release.
                area.ResetMe();
                Assert.Equal(Corners, area.m_areaVecPoint);
                // Mesh vertices are local to the area, so adding its localPosition must give the
                // corners back, which shows the outline was redrawn too.
                Assert.Equal(Corners, area.GetComponent<MeshFilter>().mesh.vertices.Select(v => v + area.transform.localPosition));
            }
        }

        [Fact]
        public void DigitRowsTakeByteColoursAndSpaceSpritesByTheirWorldWidth()
        {
            using (Scene scene = new Scene())
            {
                // Made only when none exists, so one from another test is reused.
                if (!ApplicationManager.instanceExists) scene.Make<App>();
                NumImage image = scene.Add("Image").AddComponent<NumImage>();
                // Bytes map to colour channels as value / 255: 255 gives 1, 51 gives 0.2 and 0
                // gives 0, with alpha 1.
                image.SetColor(255, 51, 0);
                Assert.Equal(new Color(1f, 0.2f, 0f, 1f), image.m_color);
                // 42 as two 100-pixel sprites at 100 pixels a unit: one unit apart.
                NumSprites sprites = scene.Add("Sprites").AddComponent<NumSprites>();
                sprites.SetParam("Num/num{0}", 1, 0.3f, true);
                sprites.SetNum(42);
                // Centred on the row, the two sprites sit half a unit either side of zero, with
                // child 0 on the right.
                Assert.Equal(new[] { 0.5f, -0.5f }, new[] { sprites.transform.GetChild(0).localPosition.x, sprites.transform.GetChild(1).localPosition.x });
            }
        }
    }
}
