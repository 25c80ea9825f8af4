/*
 * Covers the 24-points game with two kinds of test. Scripted sessions merge numbers by clicking a
 * number, an operator and a second number. Reflection tests check the fraction arithmetic, the
 * level data files and the base game's reset. A merge stores the reduced-fraction result in the
 * first number picked and removes the second. Undo steps back one merge, restart brings back the
 * four numbers, and a final value equal to the target wins.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Game;
using Game.Proj.Manager;
using Xunit;

namespace Game.Tests
{
    public class Math24Tests
    {
        // Start -> 24-point level menu -> level 1 (numbers 3,3,8,8, target 24).
        const string Open = "click Btn10108;click LevelItem1;";
        // 8/3 into Num4, 3-8/3 = 1/3 into Num1, then 8/(1/3) = 24 into Num3.
        const string Win = "click Num4;click OpDiv;click Num2;click Num1;click OpSub;click Num4;click Num3;click OpDiv;click Num1;";

        /// <summary>
        /// Returns only the last dump, from its "scene " header on.
        /// </summary>
        static string Last(string o) { return o.Substring(o.LastIndexOf("scene ")); }
        // A grid as "|Fenzi:<digits>|Fenmu:<digits>", digits read left to right by their x.
        static string Digits(string o, string grid)
        {
            // Finds the grid's header line, e.g. "Num4 *", and takes the lines indented ten spaces
            // below it, which are its children in the dump. A missing grid gives "".
            int i = o.IndexOf(grid + " *");
            string r = "";
            // The children are split before each Fenzi, Fenmu or Minus entry. Each entry becomes
            // "|Name:" followed by its digit images sorted by x, so 8/3 reads "|Fenzi:8|Fenmu:3".
            // Text before the first entry adds nothing.
            foreach (string part in Regex.Split(i < 0 ? "" : string.Join("\n", o.Substring(i).Split('\n').Skip(1).TakeWhile(l => l.StartsWith("          "))), @"\s(?=Fenzi|Fenmu|Minus)"))
                r += Regex.IsMatch(part, @"^(Fenzi|Fenmu|Minus)") ? "|" + part.Split('\n')[0].Trim() + ":" + string.Concat(Regex.Matches(part, @"at \((-?[\d.]+),[^)]*\) image num(\d)")
                    .OrderBy(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).Select(m => m.Groups[2].Value)) : "";
            return r;
        }

        [Fact]
        public void PlayMergesKeepsFractionsAndWinSavesThePass()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Num4 holds 8 and Num2 holds 3, so the division puts 8/3 in Num4 and Num2 leaves
                // the dump.
                string o = s.Run(Open + "show;click Num4;click OpDiv;click Num2;show");
                Assert.Contains("Target \"24\"", o);
                Assert.Equal("|Fenzi:8|Fenmu:3", Digits(Last(o), "Num4"));
                Assert.DoesNotContain("Num2 *", Last(o));
                // Running Open again restarts level 1 before the winning moves are played.
                o = s.Run(Open + Win + "show;click BtnMenu;show");
                Assert.Equal("|Fenzi:24", Digits(o, "Num3"));
                Assert.Contains("WinPanel\n    Result \"You Win!\"\n    BtnNext *", o);
                Assert.Contains("Passed \"1/2\"", Last(o));
                // Level 2 now shows its number instead of a lock.
                Assert.Contains("LevelItem2 *\n          LevelNum2 \"2\"", Last(o));
            }
        }

        [Fact]
        public void DivisionByZeroIsRefused()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // 3-3 leaves 0 in Num1, so 8 divided by Num1 is refused. Both numbers keep their
                // values, and no selection is left behind.
                string o = Last(s.Run(Open + "click Num1;click OpSub;click Num2;click Num3;click OpDiv;click Num1;show"));
                Assert.Contains("DivZero", o);
                Assert.Equal("|Fenzi:0", Digits(o, "Num1"));
                Assert.Equal("|Fenzi:8", Digits(o, "Num3"));
                Assert.DoesNotContain("NumSelect", o);
            }
        }

        [Fact]
        public void UndoStepsBackOneMergeAndRestartBringsBackTheNumbers()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // First 8/3 goes into Num4, then 3-8/3 into Num1. One undo returns Num1 to 3 while
                // the first merge stays. The restart that follows comes halfway through picking
                // Num1 and an operator.
                string o = s.Run(Open + "click Num4;click OpDiv;click Num2;click Num1;click OpSub;click Num4;click BtnUndo;show;click Num1;click OpAdd;click BtnRestart;click Num3;show");
                string undone = o.Substring(0, o.LastIndexOf("scene "));
                Assert.Equal("|Fenzi:3", Digits(undone, "Num1"));
                Assert.Equal("|Fenzi:8|Fenmu:3", Digits(undone, "Num4"));
                Assert.DoesNotContain("Num2 *", undone);
                foreach (string n in new[] { "Num1:3", "Num2:3", "Num3:8", "Num4:8" })
                    Assert.Equal("|Fenzi:" + n.Split(':')[1], Digits(Last(o), n.Split(':')[0]));
            }
        }

        [Fact]
        public void HintShowsTheAnswerAndTakesItsCost()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The first dump comes before any answer and shows 30 coins. After two hint
                // clicks, the last dump shows the answer text and 29 coins.
                string o = s.Run(Open + "show;click BtnHint;show;click BtnHint;show");
                Assert.Contains("Coin \"30\"", o.Substring(0, o.IndexOf("Answer \"")));
                Assert.Contains("Answer \"8/(3-8/3)=24\"", Last(o));
                Assert.Contains("Coin \"29\"", Last(o));
            }
        }

        [Fact]
        public void NextPreviousAndMenu()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run(Open + "click BtnNext;show;click BtnPrev;show;" + Win + "click WinPanel/BtnNext;show;click BtnPrev;show;click BtnNext;show;click BtnMenu;show");
                // Only the last six dumps are checked; everything before them is dropped.
                string[] shows = o.Split("scene ").Skip(o.Split("scene ").Length - 6).ToArray();
                // BtnNext before the win stays on level 1, and so does BtnPrev on level 1.
                Assert.Contains("LevelText \"1-1\"", shows[0]);
                Assert.Contains("LevelText \"1-1\"", shows[1]);
                Assert.Contains("LevelText \"1-2\"", shows[2]);
                // Level 2's Num1 holds 1.
                Assert.Equal("|Fenzi:1", Digits(shows[2], "Num1"));
                Assert.Contains("LevelText \"1-1\"", shows[3]);
                Assert.Contains("LevelText \"1-2\"", shows[4]);
                Assert.StartsWith("Level_Math24", shows[5]);
            }
        }

        [Fact]
        public void MergeKeepsReducedFractions()
        {
            // The instance is built without running any constructor. The method is looked up on
            // Game10103 and invoked on a Game10108, which works only if Game10108 is that type or
            // derives from it.
            object game = RuntimeHelpers.GetUninitializedObject(typeof(Game10108));
            MethodInfo calc = typeof(Game10103).GetMethod("CalculateSubject", BindingFlags.Instance | BindingFlags.NonPublic);
            // a/b op c/d with op 0 add, 1 multiply, 2 subtract, 3 divide -> result in the first, second emptied
            foreach (int[] c in new[] { new[] { 1, 2, 0, 1, 3, 5, 6 }, new[] { 8, 1, 3, 3, 1, 8, 3 }, new[] { 3, 1, 2, 8, 3, 1, 3 },
                                        new[] { 8, 1, 3, 1, 3, 24, 1 }, new[] { 3, 4, 1, 2, 3, 1, 2 }, new[] { 1, 3, 2, 2, 3, -1, 3 }, new[] { 3, 1, 2, 3, 1, 0, 1 } })
            {
                // The arguments go in as a/b, c/d, then op. The assertion reads the array back,
                // which sees results only because those parameters are passed by reference. For
                // example, 3/4 * 2/3 = 6/12 comes back as 1/2, and 3 - 3 comes back as 0/1.
                object[] a = { c[0], c[1], c[3], c[4], c[2] };
                calc.Invoke(game, a);
                Assert.Equal(new object[] { c[5], c[6], 0, 0 }, a.Take(4).ToArray());
            }
        }

        [Fact]
        public void WrongLastNumberDoesNotWinAndUndoAfterSeveralMergesRestores()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // 8/3, 1/3, then 8*(1/3) = 8/3: all merged but not 24.
                string o = s.Run(Open + "click Num4;click OpDiv;click Num2;click Num1;click OpSub;click Num4;click Num3;click OpMul;click Num1;show;click BtnUndo;click BtnUndo;click BtnUndo;click BtnUndo;show;" + Win + "show");
                string[] shows = o.Split("scene ").Skip(o.Split("scene ").Length - 3).ToArray();
                // All four numbers end up merged into Num3 as 8/3, not 24, so no win panel
                // appears.
                Assert.Equal("|Fenzi:8|Fenmu:3", Digits(shows[0], "Num3"));
                Assert.DoesNotContain("WinPanel", shows[0]);
                // Four undos against three merges still end at the starting numbers.
                foreach (string n in new[] { "Num1:3", "Num2:3", "Num3:8", "Num4:8" })
                    Assert.Equal("|Fenzi:" + n.Split(':')[1], Digits(shows[1], n.Split(':')[0]));
                Assert.Contains("Result \"You Win!\"", shows[2]);
            }
        }

        [Fact]
        public void EveryLevelAnswerReachesItsTargetWithItsNumbers()
        {
            // Map files are read from the test build output: five are expected, each holding two
            // levels.
            string[] maps = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets/C_Game/G10108/Res"), "map_*.xml", SearchOption.AllDirectories);
            Assert.Equal(5, maps.Length);
            foreach (string map in maps)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(map);
                Assert.Equal(2, doc.DocumentElement.ChildNodes.Count);
                foreach (XmlElement level in doc.DocumentElement.ChildNodes)
                {
                    string answer = level.GetAttribute("answer");
                    // The answer's numbers, sorted, must equal the level's subject numbers, so the
                    // answer uses each given number exactly as often as listed.
                    Assert.Equal(level.GetAttribute("subject").TrimEnd(',').Split(',').Select(int.Parse).OrderBy(n => n),
                                 Regex.Matches(answer, @"\d+").Select(m => int.Parse(m.Value)).OrderBy(n => n));
                    // Each integer gains ".0", so 8/(3-8/3) is computed as 8.0/(3.0-8.0/3.0) = 24.
                    // That result is compared with the level's numA_X to nine decimal places.
                    double value = Convert.ToDouble(new DataTable().Compute(Regex.Replace(answer, @"\d+", "$0.0"), ""));
                    Assert.Equal(int.Parse(level.GetAttribute("numA_X")), value, 9);
                }
            }
        }
    }

    [Collection("Engine")]
    public class Math24LevelDataTests
    {
        [Fact]
        public void LegacyGamesReadTheirOneEntryUnderTheRequestedIndex()
        {
            // A game entry with id 10003 and only a bunndle attribute is made current, together
            // with chapter 0 of game 10108. Asking for index 2 then yields the numbers 3,3,8,8
            // under index 2, with a subject count of 2.
            DataManager data = StartTests.Catalogue();
            GameInfomation legacy = new GameInfomation();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Game bunndle=\"g10108\"/>");
            legacy.loadInfoFromXml(10003, doc.DocumentElement);
            data.currentGameInfomation = legacy;
            data.currentGameChapter = data.getGameInfomationById(10108).getChapteById(0);
            GameLogicTran.GetInstance().loadLevelTranInfo();
            Assert.True(GameLogicTran.GetInstance().getLeveInfoByIndex(2, out LevelTran level));
            Assert.Equal("3,3,8,8,", level.subject);
            Assert.Equal(2, level.levelIndex);
            Assert.Equal(2, level.subjectCount);
        }
    }

    /// <summary>The base fraction game (Game10103, whose own PrepareSubject no scene here uses) in-process.</summary>
    [Collection("Engine")]
    public class Game10103Tests
    {
        [Fact]
        public void PreparingThePuzzleAgainClearsEverySelection()
        {
            // A SoundManager is created only when none exists yet, so tests sharing the collection
            // do not add a second one.
            if (!Singleton<SoundManager>.instanceExists) new UnityEngine.GameObject("Sound").AddComponent<SoundManager>();
            UnityEngine.GameObject go = new UnityEngine.GameObject("Game");
            go.SetActive(false); // no Awake: the fields PrepareSubject reads are set here
            Game10103 game = go.AddComponent<Game10103>();
            game.m_answer = go.AddComponent<Answer>();
            game.m_answer.m_answerText = go.AddComponent<UnityEngine.UI.Text>();
            game.m_mathGrids = new System.Collections.Generic.List<MathGrid> { null }; // no grid layout to fill
            // The level's subject goes into the private field on GTimePlay that PrepareSubject
            // reads.
            FieldInfo level = typeof(GTimePlay).GetField("m_levelInfo", BindingFlags.Instance | BindingFlags.NonPublic);
            level.SetValue(game, new LevelTran { subject = "3,3,8,8," });
            MethodInfo prepare = typeof(Game10103).GetMethod("PrepareSubject", BindingFlags.Instance | BindingFlags.NonPublic);
            prepare.Invoke(game, null);
            // The selection list is fetched once, between the two PrepareSubject calls.
            var selected = (System.Collections.Generic.List<int>)typeof(Game10103).GetField("m_answerBtnState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
            selected[0] = selected[5] = 1; // a number and an operator picked, then the puzzle is reset
            prepare.Invoke(game, null);
            // The check uses that earlier reference, so it passes only if the second call zeroes
            // the same nine-entry list rather than replacing it.
            Assert.Equal(new int[9], selected);
            UnityEngine.Object.Destroy(go);
        }
    }
}
