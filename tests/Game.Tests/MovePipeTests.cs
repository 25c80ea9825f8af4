/*
 * Plays the move-pipe game by sliding tiles with press, drag and release, then checks tile, ball
 * and hint positions in the dumps. Screen point (135+150x, 465+150y) is cell (x,y), whose world
 * position is ((x-1.5)*1.5, (y-1.5)*1.5). For example, (435,615) is cell (2,1), at (0.75,-0.75). A
 * 100 px drag commits a one-cell slide into a free cell, while a 50 px drag springs back.
 * Completing the path rolls the ball from the source to the end and wins.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>Move-pipe game 10211, level 1 (4x4, cell 1.5): source (0,2) -> fixed straight (1,2) -> gap (2,2) -> end (3,2);
    /// a movable straight at (2,1) slides up to close the gap, a movable block sits at (1,1).</summary>
    public class MovePipeTests
    {
        const string Open = "click BtnBrain;click Btn10211;click LevelItem1;";
        const string SlideUp = "press 435 615;drag 435 715;release 435 715;";     // straight (2,1) -> (2,2)
        const string SlideBlockDown = "press 285 615;drag 285 515;release 285 515;wait 0.5;"; // block (1,1) -> (1,0)

        /// <summary>
        /// Entry 0 holds the text before the first game dump. A dump of any other scene stays
        /// inside the entry before it.
        /// </summary>
        static string[] Shows(string output) { return output.Split("scene Game10211"); }

        [Fact]
        public void ClosingTheGapRollsTheBallAndWins()
        {
            using (var s = new PlayerSession())
            {
                string[] o = Shows(s.Run(Open + SlideUp + "show;wait 2;show;click BtnNext;show;click BtnMenu;show"));
                Assert.DoesNotContain("You Win!", o[1]);
                // The ball ends at (2.25,0.75), which is cell (3,2), the end tile.
                Assert.Contains("RollBall(Clone) at (2.25,0.75)", o[2]);
                Assert.Contains("Result \"You Win!\"", o[2]);
                // BtnNext reloads the game scene as 1-2. o[3] also holds the menu dump, where
                // chapter progress reads 1/2.
                Assert.Contains("LevelText \"1-2\"", o[3]);
                Assert.Contains("Progress \"1/2\"", o[3]);
            }
        }

        [Fact]
        public void ShortDragFollowsTheFingerFromItsCellAndStaysThere()
        {
            using (var s = new PlayerSession())
            {
                string[] o = Shows(s.Run(Open + "press 435 615;drag 435 665;show;release 435 665;wait 0.5;show;" + SlideUp + "wait 2;show"));
                // A 50 px drag moves the tile 0.5 world units, a third of a cell, along with the
                // finger. On release it returns to its cell at (0.75,-0.75).
                Assert.Contains("PMSight(Clone) at (0.75,-0.25)", o[1]);
                Assert.Contains("PMSight(Clone) at (0.75,-0.75)", o[2]);
                Assert.Contains("Result \"You Win!\"", o[3]);
            }
        }

        [Fact]
        public void ResetPutsSlidTilesBack()
        {
            using (var s = new PlayerSession())
            {
                string[] o = Shows(s.Run(Open + SlideBlockDown + "show;click BtnReset;show"));
                // The block moved from cell (1,1), at (-0.75,-0.75), to cell (1,0), and reset puts
                // it back.
                Assert.Contains("PMBlock(Clone) at (-0.75,-2.25)", o[1]);
                Assert.Contains("PMBlock(Clone) at (-0.75,-0.75)", o[2]);
            }
        }

        [Fact]
        public void HintShowsAnswerForCoinsUntilNextSlide()
        {
            using (var s = new PlayerSession())
            {
                // The hint costs 2 coins and marks cell (2,2), where the straight belongs. Sliding
                // the block afterwards clears the mark.
                string[] o = Shows(s.Run(Open + "show;click BtnHint;show;" + SlideBlockDown + "show"));
                Assert.Contains("Coin \"30\"", o[1]);
                Assert.DoesNotContain("AnswerSight", o[1]);
                Assert.Contains("AnswerSight(Clone) at (0.75,0.75)", o[2]);
                Assert.Contains("Coin \"28\"", o[2]);
                Assert.DoesNotContain("AnswerSight", o[3]);
            }
        }

        [Fact]
        public void FixedTilesOccupiedCellsAndGapsDoNotMoveOrWin()
        {
            using (var s = new PlayerSession())
            {
                // fixed straight (1,2) up; straight (2,1) left into the block; straight (2,1) down, leaving the gap
                string[] o = Shows(s.Run(Open + "press 285 765;drag 285 865;release 285 865;press 435 615;drag 335 615;release 335 615;wait 0.5;show;"
                    + "press 435 615;drag 435 515;release 435 515;wait 2;show"));
                // The fixed straight stays at cell (1,2), and the straight pushed left into the
                // block stays at cell (2,1).
                Assert.Contains("PSSight(Clone) at (-0.75,0.75)", o[1]);
                Assert.Contains("PMSight(Clone) at (0.75,-0.75)", o[1]);
                // Sliding the straight down to (2,0) is allowed, but the gap stays open and the
                // ball stays at the source cell (0,2).
                Assert.Contains("PMSight(Clone) at (0.75,-2.25)", o[2]);
                Assert.Contains("RollBall(Clone) at (-2.25,0.75)", o[2]);
                Assert.DoesNotContain("You Win!", o[2]);
            }
        }
    }
}
