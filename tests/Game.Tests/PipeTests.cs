/*
 * Drives the pipe game two ways. PipeTests feeds command scripts to a separate Player process
 * through PlayerSession, then checks the printed scene dumps and the saved prefs file.
 * PipeBoardEngineTests builds boards inside this process and calls them directly. In the scripted
 * tests each show command prints a block that begins with "scene ", so after Shows splits the
 * output, element k holds the k-th dump and element 0 holds whatever was printed before the first
 * one. PipeBoardEngineTests records every GameObject it creates so that CleanUp can destroy them
 * newest first, and it uses the data catalogue that StartTests loads.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Game;
using Game.Proj.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The pipe game 10208 through Player: cell (x,y) of the 5x5 board (cell 1.2) is tapped at 120+120x, 450+120y.</summary>
    public class PipeTests
    {
        /// <summary>
        /// Opens level 1 of game 10208 from the start screen; every scripted level test here begins
        /// with it.
        /// </summary>
        const string Level1 = "click BtnBrain;click Btn10208;click LevelItem1;";
        /// <summary>
        /// By the mapping in the class summary this is three taps on cell (0,3), one on (2,2), two
        /// on (2,3) and one on (1,3); together with the tap on (0,2) made before it, these solve
        /// level 1.
        /// </summary>
        const string SolveRest1 = "tap 120 810;tap 120 810;tap 120 810;tap 360 690;tap 360 810;tap 360 810;tap 240 810;";
        /// <summary>
        /// The result text the host prints once a level is won.
        /// </summary>
        const string Win = "Result \"You Win!\"";

        /// <summary>
        /// Reads the prefs file that the host writes under this session's own data path.
        /// </summary>
        static string Prefs(PlayerSession s) { return File.ReadAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt")); }
        static string[] Shows(string o) { return o.Split("scene "); }

        [Fact]
        public void TapTurnsTileHighlightsPathAndSolvingWinsAfterDelay()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Dump 1 is the starting layout, dump 2 follows one tap, dumps 3 and 4 come 0.3 s
                // and 0.9 s after the solving taps, and dump 5 is the level list.
                string[] o = Shows(s.Run(Level1 + "show;tap 120 690;wait 0.3;show;" + SolveRest1 + "wait 0.3;show;wait 0.6;show;click BtnMenu;show"));
                // At the start the source at cell (0,2) sits at 180 degrees and is lit, as is the
                // end at (0,3) joined to it.
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 180 sprite pipe_heard_light", o[1]);
                Assert.Contains("PipeEnd(Clone) at (-2.4,1.2) rot 0 sprite pipe_end_light", o[1]);
                // The newline right after the sprite name proves that this straight is drawn
                // without the _light suffix.
                Assert.Contains("PipeSight(Clone) at (-1.2,1.2) rot 0 sprite pipe_sight\n", o[1]);
                // One tap lowers a tile's angle by 90, here from 180 to 90, which breaks the lit
                // path.
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 90 sprite pipe_heard\n", o[2]);
                // The win is not shown 0.3 s after the last tap, but it is shown by 0.9 s.
                Assert.DoesNotContain(Win, o[3]);
                Assert.Contains(Win, o[4]);
                // The straight at (1,3) got one tap, turning it from 0 to 270, and it now carries
                // the lit path.
                Assert.Contains("PipeSight(Clone) at (-1.2,1.2) rot 270 sprite pipe_sight_light", o[4]);
                Assert.Contains("LevelDetail10208001_1\t2", Prefs(s));
                // Back in the level list, the item for level 2 appears with the " *" marker and
                // its number.
                Assert.Contains("LevelItem2 *\n          LevelNum2 \"2\"", o[5]);
            }
        }

        [Fact]
        public void ResetPutsTilesBackToTheirStartingRotation()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Taps (0,2) and (2,2), then waits long enough for both turns to finish before the
                // first dump.
                string[] o = Shows(s.Run(Level1 + "tap 120 690;tap 360 690;wait 0.5;show;click BtnReset;show"));
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 90", o[1]);
                // The bend went from 0 to 270, so a turn of 90 wraps below 0.
                Assert.Contains("PipeBend(Clone) at (0,0) rot 270", o[1]);
                // Reset puts both tiles back at their starting angles.
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 180", o[2]);
                Assert.Contains("PipeBend(Clone) at (0,0) rot 0", o[2]);
                // A reset right after a tap, while the tile is still turning, leaves it at its start.
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 180", Shows(s.Run(Level1 + "tap 120 690;click BtnReset;show"))[1]);
            }
        }

        [Fact]
        public void HintTurnsTilesToTheAnswerWinsAndCostsTheHintPrice()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run(Level1 + "click BtnHint;wait 1;show");
                // The hint set the end at (0,3) to 90, the same angle that three taps give it from
                // 0 in the solving script.
                Assert.Contains("PipeEnd(Clone) at (-2.4,1.2) rot 90", o);
                // A fresh session starts with 30 coins, so this hint costs 2; the new balance
                // shows on screen and is also saved.
                Assert.Contains("Coin \"28\"", o);
                Assert.Contains(Win, o);
                Assert.Contains("Coins\t28", Prefs(s));
            }
        }

        [Fact]
        public void NextPreviousAndMenuButtons()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The hint wins level 1 so that Next can move on; the dumps come from level 2,
                // level 1, level 1 again and the game's menu.
                string[] o = Shows(s.Run(Level1 + "click BtnHint;wait 1;click BtnNext;show;click BtnPrev;show;click BtnPrev;show;click BtnMenu;show"));
                Assert.Contains("LevelText \"1-2\"", o[1]);
                Assert.Contains("LevelText \"1-1\"", o[2]);
                // Pressing Previous on the first level leaves it there.
                Assert.Contains("LevelText \"1-1\"", o[3]);
                Assert.StartsWith("MenuDetail_Math24", o[4]);
            }
        }

        [Fact]
        public void OpenPathsAndPipesOffEveryPathDoNotWin()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Level 1 starts with the source turned straight into an end, four pipes left off the path;
                // one tap turns it into a straight and a bend that opens on an empty cell.
                string[] o = Shows(s.Run(Level1 + "wait 1;show;tap 120 690;wait 1;show;click BtnHint;wait 1", true));
                // With logging on, o[0] holds the checker's log for the starting layout and o[1]
                // holds the log for the layout after one tap.
                Assert.Contains("Check Pipe Is All Check...", o[0]);
                Assert.Contains("Not Exit Grid Target!", o[1]);
                // Neither layout gets as far as the win check.
                foreach (string part in new[] { o[0], o[1] }) Assert.DoesNotContain("Check Pipe Win", part);
                // Level 2 starts with its three-way reaching an end but open to the board's lower edge.
                string l2 = s.Run("click BtnBrain;click Btn10208;click LevelItem2;wait 1;show", true);
                // [1,-1] is the cell in column 1 just below the board's bottom row, where the
                // three-way is open.
                Assert.Contains("out of board [1,-1]!", l2);
                // The three-way does reach an end, so the only failure logged is the open side.
                Assert.DoesNotContain("m_exitEnd == false", l2);
                Assert.DoesNotContain(Win, l2);
            }
        }
    }

    /// <summary>The pipe boards (and the dot-line board, which shares their input handling) in-process, with the managers they call made here and removed after.</summary>
    [Collection("Engine")]
    public class PipeBoardEngineTests
    {
        /// <summary>
        /// Every GameObject this class creates, in creation order, kept for CleanUp to destroy.
        /// </summary>
        readonly System.Collections.Generic.List<GameObject> m_made = new System.Collections.Generic.List<GameObject>();

        /// <summary>
        /// Gets a singleton, creating it under its own type when none exists yet.
        /// </summary>
        T Need<T>() where T : Singleton<T> { return Need<T, T>(); }

        /// <summary>
        /// Returns the existing Singleton&lt;T&gt; instance if there is one; otherwise it adds a
        /// TMade component, which must derive from T, to a new recorded GameObject named after
        /// TMade, so MapBoard can serve as the MapHelper. Singletons that already existed are not
        /// recorded, so they outlive CleanUp.
        /// </summary>
        T Need<T, TMade>() where T : Singleton<T> where TMade : T
        {
            if (Singleton<T>.instanceExists) return Singleton<T>.instance;
            GameObject go = new GameObject(typeof(TMade).Name);
            m_made.Add(go);
            return go.AddComponent<TMade>();
        }

        /// <summary>
        /// Builds a recorded board object with the given cell counts and 1x1 cells, adding the
        /// Board before its PipeBoard.
        /// </summary>
        GameObject PipeBoardOf(int width, int height)
        {
            GameObject go = new GameObject("BoardPipe");
            m_made.Add(go);
            Board board = go.AddComponent<Board>();
            board.m_gridCnt = new Vector2(width, height);
            board.m_gridSize = new Vector2(1, 1);
            go.AddComponent<PipeBoard>();
            return go;
        }

        void CleanUp()
        {
            foreach (GameObject go in Enumerable.Reverse(m_made)) UnityEngine.Object.Destroy(go); // the boards before the managers they call
            // Destroy takes effect at the end of the frame, so one step carries out the pending
            // destroys before the next test.
            EngineHost.Step();
        }

        /// <summary>
        /// Reads InputController's private pressed delegate by reflection and counts the handlers
        /// whose target is the given board; an empty delegate counts as 0.
        /// </summary>
        static int PressHandlers(InputController input, Component board)
        {
            Delegate pressed = (Delegate)typeof(InputController).GetField("pressed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(input);
            return pressed == null ? 0 : pressed.GetInvocationList().Count(d => d.Target == (object)board);
        }

        [Fact]
        public void BoardsTakeInputAgainWhenEnabledAfterADisable()
        {
            InputController input = Need<InputController>();
            Need<MapHelper, MapBoard>();
            GameObject movePipes = new GameObject("BoardPipeMove"), dots = new GameObject("BoardDotLines"), blocks = new GameObject("BoardHR");
            m_made.Add(movePipes);
            m_made.Add(dots);
            m_made.Add(blocks);
            // The dot-line board gets a 1x1 Board before its own component is added.
            dots.AddComponent<Board>().m_gridCnt = new Vector2(1, 1);
            Component[] boards = { PipeBoardOf(1, 1).GetComponent<PipeBoard>(), movePipes.AddComponent<MovePipeBoard>(), dots.AddComponent<DotLineBoard>(), blocks.AddComponent<HRBoard>() };
            // One step lets every new component start before the toggling.
            EngineHost.Step();
            foreach (Component board in boards)
            {
                // Disabling and then re-enabling each board must leave the input controller on and
                // exactly one press handler from that board, with none lost and none doubled.
                board.gameObject.SetActive(false);
                board.gameObject.SetActive(true);
                Assert.True(input.enabled);
                Assert.Equal(1, PressHandlers(input, board));
            }
            CleanUp();
        }

        [Fact]
        public void HintOnABoardWiderThanTallTurnsThePipeAtItsOwnCell()
        {
            Need<InputController>();
            Need<MapHelper, MapBoard>();
            Need<BuyHelper>();
            // Keeps the catalogue's current game so it can be put back after the hint.
            GameInfomation game = StartTests.Catalogue().currentGameInfomation;
            DataManager.GetInstance().currentGameInfomation = new GameInfomation(); // a hint that costs nothing
            // 3 wide, 2 tall: the answer lists x columns of two cells, so its fourth character is cell (1,1).
            GameObject board = PipeBoardOf(3, 2);
            GameObject tile = new GameObject("Pipe");
            tile.AddComponent<SpriteRenderer>();
            Pipe pipe = tile.AddComponent<Pipe>();
            pipe.transform.SetParent(board.transform, false);
            pipe.transform.localPosition = new Vector3(0, 0.5f, 0);
            EngineHost.Step();
            // With columns of two cells, cell (1,1) sits at index 1*2+1 = 3, which is the '2' in
            // this string; every other character is 9.
            board.GetComponent<PipeBoard>().HintAnswer("999299");
            DataManager.GetInstance().currentGameInfomation = game;
            // The tile's rotate factor takes the digit that the answer gives for its cell.
            Assert.Equal(2, pipe.m_tmpRotateFactor);
            CleanUp();
        }
    }
}
