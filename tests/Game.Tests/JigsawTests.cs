/*
 * Plays the square jigsaw through PlayerSession scripts and compares tile positions read from the
 * scene dumps. A dragged group follows the pointer and snaps onto matching targets on release. It
 * returns to its start when dropped off the board or onto another group. Covering every target
 * wins and saves the pass. Tiles pulls the FKPingTu positions out of each dump, giving one
 * comparable string per show.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    // Square jigsaw 10212, level 1 on a 5x5 board: group f1 at cells (0,0),(0,1), group f2 at (4,0),(4,1);
    // targets (1,2),(1,3) and (2,2),(2,3). Cell (x,y) is at screen (160+100x, 490+100y), board position (x-2, y-2).
    public class JigsawTests
    {
        const string Open = "click BtnBrain;click Btn10212;click LevelItem1;";
        /// <summary>
        /// Board positions of the four tiles at the start, in dump order: group f1 first, then f2.
        /// </summary>
        const string Start = "(-2,-2) (-2,-1) (2,-2) (2,-1)";
        /// <summary>
        /// Drags cell (0,0) to cell (1,2), which puts f1 on its targets. MoveF2 likewise drags cell
        /// (4,0) to (2,2), onto the other targets.
        /// </summary>
        const string MoveF1 = "press 160 490;drag 260 690;release 260 690;";
        const string MoveF2 = "press 560 490;drag 360 690;release 360 690;";

        // The tile positions of each "show" in the output, one string per show.
        static string[] Tiles(string o)
        {
            // Text before the first "scene " holds no dump, so it is skipped; positions keep their
            // dump order within each show.
            return o.Split("scene ").Skip(1).Select(show => string.Join(" ", Regex.Matches(show, @"FKPingTu\(Clone\) at (\S+)").Select(m => m.Groups[1].Value))).ToArray();
        }

        static string Prefs(PlayerSession s) { return File.ReadAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt")); }

        [Fact]
        public void DraggedGroupsSnapOntoTheTargetsAndWin()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Mid-drag at (255,700), the grabbed tile is 5 px left of and 10 px below cell
                // (1,2). At 100 px per board unit that gives (-1.05,0.1). The target hint is
                // already visible, and release snaps the tile to (-1,0).
                string o = s.Run(Open + "press 160 490;drag 255 700;show;release 255 700;show;" + MoveF2 + "wait 0.5;show;click BtnMenu;show");
                string[] t = Tiles(o);
                Assert.Equal("(-1.05,0.1) (-1.05,1.1) (2,-2) (2,-1)", t[0]);
                Assert.Contains("FKHint(Clone) at (-1,0)", o);
                Assert.Equal("(-1,0) (-1,1) (2,-2) (2,-1)", t[1]);
                Assert.Equal("(-1,0) (-1,1) (0,0) (0,1)", t[2]);
                Assert.Contains("Result \"You Win!\"", o);
                Assert.Contains("Title \"Square Jigsaw\"\n    Passed \"1/2\"", o);
            }
        }

        [Fact]
        public void ResetPutsEveryGroupBack()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string[] t = Tiles(s.Run(Open + MoveF1 + "show;click BtnReset;show"));
                Assert.Equal("(-1,0) (-1,1) (2,-2) (2,-1)", t[0]);
                Assert.Equal(Start, t[1]);
            }
        }

        [Fact]
        public void HintResetsMarksTheFirstGroupsTargetAndCostsTheHintPrice()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The hint undoes the f2 move, so the first dump shows the start layout, and it
                // marks f1's targets. Once f1 is placed, the marks move to f2's targets without a
                // second charge, and the coin total is saved to the prefs file.
                string o = s.Run(Open + MoveF2 + "click BtnHint;show;" + MoveF1 + "show");
                string[] shows = o.Split("scene ");
                Assert.Equal(Start, Tiles(o)[0]);
                Assert.Contains("Answers\n          FKHint(Clone) at (-1,0) rot 0\n          FKHint(Clone) at (-1,1)", shows[1]);
                Assert.Contains("Coin \"28\"", shows[1]);
                Assert.Contains("Answers\n          FKHint(Clone) at (0,0) rot 0\n          FKHint(Clone) at (0,1)", shows[2]);
                Assert.Contains("Coin \"28\"", shows[2]);
                Assert.Contains("Coins\t28", Prefs(s));
            }
        }

        [Fact]
        public void GroupsDroppedOffTheBoardOrOnAnotherGroupGoBackAndPartialCoverDoesNotWin()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Cell (0,1) is f1's lower tile. Taking f1 by it and dropping at (700,1200), off
                // the board, sends f1 back. Next, f1 is dragged over f2 at (4,0): mid-drag both
                // groups share f2's cells, and on release f1 returns to its start.
                string o = s.Run(Open + "press 160 590;drag 160 490;drag 700 1200;release 700 1200;show;"
                    + "press 160 490;drag 560 490;show;release 560 490;show;" + MoveF1 + "wait 0.5;show");
                string[] t = Tiles(o);
                Assert.Equal(Start, t[0]);
                Assert.Equal("(2,-2) (2,-1) (2,-2) (2,-1)", t[1]);
                Assert.Equal(Start, t[2]);
                Assert.Equal("(-1,0) (-1,1) (2,-2) (2,-1)", t[3]);
                // With f2 still off its targets the level is not won, so no pass entry is written.
                Assert.DoesNotContain("You Win!", o);
                Assert.DoesNotContain("LevelDetail10212", Prefs(s));
            }
        }
    }
}
