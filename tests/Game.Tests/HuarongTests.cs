/*
 * Plays a sliding-block puzzle through scripted PlayerSession commands and asserts on the text of
 * each "show" scene dump. Every test opens level 1 from the brain menu and drives blocks with
 * press, drag and release at screen points. A block moves along its own axis until it meets
 * another block or the board edge, and the exit block leaving the board wins. When one output
 * holds two dumps, tests split it at the last "scene" to separate the earlier state from the later
 * one.
 */
using Xunit;

namespace Game.Tests
{
    public class HuarongTests
    {
        // Level 1: exit block on cells (0,3)-(1,3), a 2-high block on (3,3)-(3,4). Cell (x,y) is at screen 110+100x, 440+100y.
        const string Level1 = "click BtnBrain;click Btn10209;click LevelItem1;";
        /// <summary>
        /// Pressing (410,740) picks cell (3,3), so a 100 px drag down moves the 2-high block one
        /// row off the exit row. Pressing (110,740) then picks cell (0,3), and a 400 px drag right
        /// sends the exit block out.
        /// </summary>
        const string Win1 = "press 410 740;drag 410 840;release 410 840;press 110 740;drag 510 740;release 510 740;wait 1;";

        [Fact]
        public void ExitBlockRunsOutAndWinsOnceTheWayIsCleared()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run(Level1 + Win1 + "show");
                // The dragged 2-high block sits one world unit below its start of (0.5,1), and the
                // exit block has left the board at x 6.
                Assert.Contains("HRTwoCol(Clone) at (0.5,2)", o);
                Assert.Contains("HRRunRow(Clone) at (6,0.5)", o);
                Assert.Contains("Result \"You Win!\"", o);
                // Reopening the brain menu counts the win as one of the game's two levels.
                Assert.Contains("Btn10209 *\n    Passed \"1/2\"", s.Run("click BtnBrain;show"));
            }
        }

        [Fact]
        public void ResetPutsTheBlocksBack()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run(Level1 + "press 410 740;drag 410 840;release 410 840;show;click BtnReset;show");
                Assert.Contains("HRTwoCol(Clone) at (0.5,2)", o.Substring(0, o.LastIndexOf("scene")));
                Assert.Contains("HRTwoCol(Clone) at (0.5,1)", o.Substring(o.LastIndexOf("scene")));
            }
        }

        [Fact]
        public void HintMakesTheNextMoveOfTheSolutionAtTheHintPrice()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The first hint moves only the 2-high block and leaves the exit block at its
                // start. The second hint finishes the solution.
                string o = s.Run(Level1 + "click BtnHint;show;click BtnHint;wait 1;show");
                string first = o.Substring(0, o.LastIndexOf("scene"));
                Assert.Contains("HRTwoCol(Clone) at (0.5,-1)", first);
                Assert.Contains("HRRunRow(Clone) at (-2,0.5)", first);
                Assert.Contains("Coin \"28\"", first);
                Assert.Contains("Result \"You Win!\"", o.Substring(o.LastIndexOf("scene")));
            }
        }

        [Fact]
        public void BlocksStopAtOtherBlocksTheBoardEdgeAndOffTheirAxis()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Level 2: exit block (0,3)-(1,3), a 3-high block (4,2)-(4,4), a 2-high block (1,0)-(1,1).
                string o = s.Run(Level1 + Win1 + "click BtnNext;"
                    + "press 110 740;drag 110 940;release 110 940;"   // exit block pulled up: it moves only across
                    + "press 210 440;drag 210 240;release 210 240;"   // 2-high block pulled down past the bottom edge
                    + "press 110 740;drag 610 740;release 610 740;show"); // exit block pulled right into the 3-high block
                Assert.Contains("LevelText \"1-2\"", o);
                // Level 1 puts its block in column 3, rows 3-4, at (0.5,1), so column 1, rows 0-1,
                // maps to (-1.5,-2): the pulled block did not move.
                Assert.Contains("HRTwoCol(Clone) at (-1.5,-2)", o);
                // The exit block started at x -2 and stopped two cells to the right, against the
                // 3-high block in column 4.
                Assert.Contains("HRRunRow(Clone) at (0,0.5)", o);
                Assert.Contains("HRThreeCol(Clone) at (1.5,0.5)", o);
                Assert.DoesNotContain("You Win", o.Substring(o.LastIndexOf("scene")));
            }
        }
    }
}
