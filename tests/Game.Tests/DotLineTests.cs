/*
 * Plays dot-line chapter 1, level 1 through PlayerSession scripts and checks the connectors the
 * board draws, the log lines and sounds of its win check, the win panel, coins and saved progress.
 * Paths are written as "x,y" cells, and Draw turns them into press, drag and release steps at
 * screen coordinates. Shown and Lines cut a run's output into what each show printed and pick out
 * its connector lines. The last test skips the session and runs the board's win check on a one-row
 * board set up by hand through the Row subclass.
 */
using System.Linq;
using Game.Base;
using Game.Proj.Game;
using Game.Proj.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class DotLineTests
    {
        // Start -> dot-line chapter 1 -> level 1 (5x5 board, cell 1.2: cell (x,y) is at screen 120+120x, 450+120y).
        const string Enter = "click BtnBrain;click Btn10210;click LevelItem1;";
        /// <summary>
        /// Each path runs from a dot to its partner; Red (8 cells), Green (6) and Blue (5), with
        /// the fourth pair "2,2 3,2 3,1 3,0 2,0 2,1" (6), cover all 25 cells.
        /// </summary>
        const string Red = "2,4 1,4 0,4 0,3 0,2 0,1 0,0 1,0", Green = "3,4 4,4 4,3 4,2 4,1 4,0", Blue = "3,3 2,3 1,3 1,2 1,1";

        // One stroke per path: press on its first cell, drag cell by cell, release on its last.
        static string Draw(params string[] paths)
        {
            return string.Concat(paths.Select(p =>
            {
                // Coordinates are read from characters 0 and 2, so each must be a single digit;
                // "2,4" becomes "360 930" (120+240, 450+480).
                string[] at = p.Split(' ').Select(c => (120 + 120 * (c[0] - '0')) + " " + (450 + 120 * (c[2] - '0'))).ToArray();
                // The release repeats the last cell so the stroke ends on it; "2,2 2,1" gives
                // "press 360 690;drag 360 570;release 360 570;".
                return "press " + at[0] + ";" + string.Concat(at.Skip(1).Select(a => "drag " + a + ";")) + "release " + at[at.Length - 1] + ";";
            }));
        }

        // What the n-th `show` of a run printed (from 1), and the line connectors in it.
        static string Shown(string o, int n) { return ("\n" + o).Split("\nscene ")[n]; }
        /// <summary>
        /// Connector lines keep their printed order, so the assertions can compare whole arrays.
        /// </summary>
        static string[] Lines(string o, int n) { return Shown(o, n).Split('\n').Where(l => l.Contains("DotLine(Clone)")).Select(l => l.Trim()).ToArray(); }

        [Fact]
        public void LineConnectsItsPairCutsAnotherColourAndStopsAtOtherDots()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Blue is drawn, then a new line from the dot at (2,2) crosses blue's cell (2,3)
                // toward (2,4), which holds red's dot.
                string o = s.Run(Enter + Draw(Blue) + "show;" + Draw("2,2 2,3 2,4") + "show", true);
                Assert.Contains("PlaySound soundName:Connect", o);
                // Cell (x,y) sits at world ((x-2)*1.2, (y-2)*1.2), and a connector sits halfway
                // between two cells, rot 0 across and rot 90 upright: (2,3) and (1,3) give
                // (-0.6,1.2). Blue's five cells give four connectors.
                Assert.Equal(new[] { "DotLine(Clone) at (-0.6,1.2) rot 0", "DotLine(Clone) at (0.6,1.2) rot 0", "DotLine(Clone) at (-1.2,-0.6) rot 90", "DotLine(Clone) at (-1.2,0.6) rot 90" }, Lines(o, 1));
                // Only the new line's connector between (2,2) and (2,3) remains: blue keeps none,
                // and the new line does not enter (2,4).
                Assert.Equal(new[] { "DotLine(Clone) at (0,0.6) rot 90" }, Lines(o, 2));
            }
        }

        [Fact]
        public void FilledBoardWinsAndSavesThePass()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run(Enter + Draw(Red, Green, Blue, "2,2 3,2 3,1 3,0 2,0 2,1") + "wait 1;show;click BtnMenu;show");
                Assert.Contains("WinPanel\n    Result \"You Win!\"\n    BtnNext *", Shown(o, 1));
                // Back in the menu, the chapter shows one of its two levels passed.
                Assert.Contains("Progress \"1/2\"", Shown(o, 2));
            }
        }

        [Fact]
        public void AllPairsJoinedWithAnEmptyCellPlaysTheNotFilledHintAndAHintStillWinsForItsPrice()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The fourth pair is joined directly, leaving (3,2), (3,1), (3,0) and (2,0) empty.
                string o = s.Run(Enter + Draw(Red, Green, Blue, "2,2 2,1") + "wait 1;show;click BtnHint;wait 1;show", true);
                Assert.Contains("Check Line Grid Not Fill...\nSoundManage PlaySound soundName:Jump", o);
                // Shown(o, 0) is everything logged before the first show, so the board never ran
                // its win branch.
                Assert.DoesNotContain("Check Line Win", Shown(o, 0));
                Assert.DoesNotContain("WinPanel", Shown(o, 1));
                // 30 starting coins less the hint price of 2.
                Assert.Contains("Coin \"28\"", Shown(o, 2));
                Assert.Contains("Result \"You Win!\"", Shown(o, 2));
            }
        }

        [Fact]
        public void PressingALineCutsItBackAndPressingADotClearsItsPair()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // (120,690) is cell (0,2) on red's line; (240,450) is cell (1,0), red's end dot.
                string o = s.Run(Enter + Draw(Red) + "tap 120 690;show;tap 240 450;show");
                // Red is cut back to the stretch from its start (2,4) to (0,2): five cells, four
                // connectors.
                Assert.Equal(new[] { "DotLine(Clone) at (-1.8,2.4) rot 0", "DotLine(Clone) at (-0.6,2.4) rot 0", "DotLine(Clone) at (-2.4,0.6) rot 90", "DotLine(Clone) at (-2.4,1.8) rot 90" }, Lines(o, 1));
                // Pressing a dot removes its pair's whole line.
                Assert.Empty(Lines(o, 2));
            }
        }

        [Fact]
        public void ADragPastThePartnerStopsOnItAndADotReleasedWithoutALineIsNotJoined()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // One drag step from (2,2) over its partner (2,1) to (2,0), then on to (3,0): only the pair's own line.
                string o = s.Run(Enter + "press 360 690;drag 360 450;drag 480 450;release 480 450;show");
                // The single connector lies between (2,2) and (2,1), so nothing was drawn past the
                // partner.
                Assert.Equal(new[] { "DotLine(Clone) at (0,-0.6) rot 90" }, Lines(o, 1));
                // Blue's (3,3) pressed and released off the board, blue drawn one cell from (1,1), then red fills the rest.
                o = s.Run(Enter + Draw(Green, "2,2 3,2 3,1 3,0 2,0 2,1") + "press 480 810;release 480 1050;" + Draw("1,1 1,2", "2,4 2,3 1,3 1,4 0,4 0,3 0,2 0,1 0,0 1,0") + "wait 1;show");
                // Blue 2, red 10, green 6, the fourth pair 6 and blue's lone dot fill all 25
                // cells, yet (3,3) has no line, so there is no win.
                Assert.DoesNotContain("WinPanel", Shown(o, 1));
            }
        }

        [Fact]
        public void ResetClearsLinesAndHintDrawsTheAnswerAndWinsForItsPrice()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Reset comes after red is drawn; the hint then starts from an empty board.
                string o = s.Run(Enter + Draw(Red) + "click BtnReset;show;click BtnHint;wait 1;show");
                Assert.Empty(Lines(o, 1));
                // The answer's four paths cover 25 cells, so they need 25 - 4 = 21 connectors.
                Assert.Equal(21, Lines(o, 2).Length);
                Assert.Contains("Coin \"28\"", Shown(o, 2));
                Assert.Contains("Result \"You Win!\"", Shown(o, 2));
            }
        }

        // Exposes the board's own win check on a one-row board whose cells are set by hand.
        class Row : DotLineBoard
        {
            /// <summary>
            /// Sets each cell's state in row 0, marks the listed cells as dots, runs the check and
            /// returns [m_findAnswer, m_hintNotFill]; InitGridStateInfo is called before any array
            /// is written.
            /// </summary>
            public bool[] Check(int[] states, params int[] dots)
            {
                InitGridStateInfo();
                for (int x = 0; x < states.Length; x++) m_gridStateInfo[x][0] = states[x];
                // A cell counts as a dot when its inner slot holds a DotHeader; unlisted cells
                // keep what InitGridStateInfo gave them.
                foreach (int x in dots) m_gridInnerInfo[x][0] = new GameObject("Dot").AddComponent<DotHeader>();
                DotLineDots_checkBoardState();
                return new[] { m_findAnswer, m_hintNotFill };
            }
        }

        static Row NewRow(int width)
        {
            // A SoundManager is created only when none exists, so repeated calls keep one instance
            // for the board's sounds.
            if (!Singleton<SoundManager>.instanceExists) new GameObject("Sound").AddComponent<SoundManager>();
            GameObject go = new GameObject("Board");
            // The Board component carries the grid size, width cells by one row; Row is added to
            // the same object.
            go.AddComponent<Board>().m_gridCnt = new Vector2(width, 1);
            return go.AddComponent<Row>();
        }

        [Fact]
        public void WinCheckWantsEveryDotJoinedBeforeItLooksForEmptyCells()
        {
            // Dot 2 never reached (its line stops at cell 1): neither a win nor the hint.
            Assert.Equal(new[] { false, false }, NewRow(3).Check(new[] { 402, 21, 0 }, 0, 2));
        }
    }
}
