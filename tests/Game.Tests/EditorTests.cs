/*
 * Checks the level editor of the pipe game 10208 and its counterparts in games 10210, 10211 and
 * 10212 through scripted PlayerSession runs. The runs toggle edit mode, place, drag and erase
 * pieces, turn tiles at random, and save and load maps and answers. Saves are read back from the
 * chapter XML files the editor writes below the working directory passed to Run, and each test
 * creates that folder tree first. MapFileTests calls MapOperate directly through a subclass that
 * loads a chapter from a string and saves to a temporary file. It checks that a comment node in
 * the file is passed over.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Game.Proj.Manager;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level editor toolbar (EditItem, event 102) in the pipe game 10208: cell (x,y) is tapped at 120+120x, 450+120y.</summary>
    public class EditorTests
    {
        const string Level1 = "click BtnBrain;click Btn10208;click LevelItem1;";
        // Edit mode: move the source from (0,2) to (4,2), erase the bend at (2,2), place a cross at (4,4).
        const string Edit = "click EditToggle;press 120 690;drag 400 690;drag 600 690;release 600 690;click EditErase;tap 360 690;click EditItem6;tap 600 930;";

        /// <summary>
        /// Element 0 is what a run printed before its first show.
        /// </summary>
        static string[] Shows(string o) { return o.Split("scene "); }

        [Fact]
        public void ToggleTurnsBoardInputIntoEditingAndBack()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string[] o = Shows(s.Run(Level1 + "click EditToggle;tap 120 690;wait 0.5;show;click EditToggle;tap 120 690;wait 0.5;show"));
                // Edit: the tap snaps the tile a quarter turn and runs no path check (the light stays).
                Assert.Contains("EditToggle * \"编辑\"", o[1]);
                // In edit mode the tile is at rot 90 and still uses the lit sprite, because no
                // path check ran.
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 90 sprite pipe_heard_light", o[1]);
                // Play again: the tap turns the tile as the game does and the broken path goes dark.
                Assert.Contains("EditToggle * \"游戏\"", o[2]);
                // The trailing \n pins the whole sprite name, so pipe_heard_light cannot match.
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 0 sprite pipe_heard\n", o[2]);
            }
        }

        [Fact]
        public void EditPlacesDragsAndErasesPieces()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run(Level1 + Edit + "show");
                // World x 2.4 is (4-2)*1.2, so the source now sits at cell (4,2).
                Assert.Contains("PipeHeard(Clone) at (2.4,0)", o);
                Assert.DoesNotContain("PipeBend(Clone) at (0,0)", o);
                Assert.Contains("PipeCross(Clone) at (2.4,2.4) rot 0", o);
                // Any exception in the edit steps would appear in the printed log.
                Assert.DoesNotContain("Exception", o);
            }
        }

        [Fact]
        public void SaveMapAndAnswerReplaceTheLevelsEntryUnderTheWorkingDirectory()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The editor writes to Assets/C_Game/G10208/Res/G10208/Map below the working
                // directory. That folder is created under the session's data folder, which is then
                // passed as Run's third argument.
                string dir = Directory.CreateDirectory(Path.Combine(s.DataPath, "Assets/C_Game/G10208/Res/G10208/Map")).FullName;
                string o = s.Run(Level1 + Edit + "click EditSaveMap;click EditSaveAnswer", false, s.DataPath);
                Assert.DoesNotContain("Exception", o);
                string map = File.ReadAllText(Path.Combine(dir, "c1_mapInfo.xml"));
                // The edited level_1 entry stays just ahead of level_2, because [^<]* allows no
                // other element between them.
                Assert.Matches("level=\"pipe1-level_1\" map=\"403111221131223334236441\" scene=\"5_5\"[^<]*<map level=\"pipe1-level_2\"", map);
                // Splitting on the level name leaves one piece per occurrence after the first;
                // exactly one means the entry was replaced, not appended.
                Assert.Single(map.Split("pipe1-level_1").Skip(1));
                // Save Answer replaces the same level's entry in the chapter's answer file.
                Assert.Contains("<Answer level=\"pipe1-level_1\" value=\"9991999219999399999999391\"", File.ReadAllText(Path.Combine(dir, "c1_keyinfo.xml")));
            }
        }

        [Fact]
        public void LoadMapReloadsTheLevel()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Load Map drops the unsaved edits and rebuilds level 1 from its stored map.
                string o = Shows(s.Run(Level1 + Edit + "click EditLoadMap;show"))[1];
                Assert.DoesNotContain("PipeCross", o);
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 180", o);
                Assert.Contains("PipeBend(Clone) at (0,0) rot 0", o);
                // Splitting on "(Clone) at" gives one piece more than there are pieces on the
                // board, so 7 pieces of text mean six tiles.
                Assert.Equal(6, o.Split("(Clone) at").Length - 1);
            }
        }

        [Fact]
        public void OperateTurnsTheTilesAtRandom()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string[] o = Shows(s.Run(Level1 + "click EditOperate;show;click EditOperate;show;click EditOperate;show"));
                // Each show after o[0] is reduced to its piece lines, so the boards can be
                // compared as whole strings.
                string[] boards = o.Skip(1).Select(b => string.Join("\n", b.Split('\n').Where(l => l.Contains("(Clone) at")))).ToArray();
                // Operate keeps all six pieces and only changes their turns.
                Assert.All(boards, b => Assert.Equal(6, b.Split('\n').Length));
                // At least two of the three boards differ.
                Assert.True(boards.Distinct().Count() > 1);
            }
        }

        [Fact]
        public void DotLineAndJigsawEditorsPlaceEraseAndSave()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string map = Directory.CreateDirectory(Path.Combine(s.DataPath, "Assets/C_Game/G10210/Res/G10210/Map")).FullName;
                string fk = Directory.CreateDirectory(Path.Combine(s.DataPath, "Assets/C_Game/G10212/Res/G10212/Map")).FullName;
                // Dot-line: a dot 5 on the empty cell (0,0), the dot 4 at (2,2) erased.
                s.Run("click BtnBrain;click Btn10210;click LevelItem1;click EditToggle;click EditItem5;tap 120 450;click EditErase;tap 360 690;click EditSaveMap", false, s.DataPath);
                // Saving the dot-line level replaces level 1 in G10210's chapter file.
                Assert.Contains("map level=\"linedot1-level_1\" map=\"124110234240333311421500\" scene=\"5_5\"", File.ReadAllText(Path.Combine(map, "c1_mapInfo.xml")));
                // Jigsaw (cell (x,y) at 160+100x, 490+100y): a tile of group 3 on (2,0), the tile at (0,0) erased.
                s.Run("click BtnBrain;click Btn10212;click LevelItem1;click EditToggle;click EditItem103;tap 360 490;click EditErase;tap 160 490;click EditSaveMap;click EditSaveAnswer", false, s.DataPath);
                // For the jigsaw level, Save Map and Save Answer write the same c0 string to the
                // map file and the answer file.
                Assert.Contains("level=\"fkpintu1-level_1\" c0=\"0100000000300000000022000\"", File.ReadAllText(Path.Combine(fk, "c1_mapInfo.xml")));
                Assert.Contains("level=\"fkpintu1-level_1\" c0=\"0100000000300000000022000\"", File.ReadAllText(Path.Combine(fk, "c1_keyinfo.xml")));
            }
        }

        [Fact]
        public void BoardTakesInputAfterLoadMapAndJigsawSaveMap()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Pipe: after Load Map a tap turns the source at (0,2) in play, then in edit mode.
                string[] o = Shows(s.Run(Level1 + "click EditLoadMap;tap 120 690;wait 0.5;show;click EditToggle;tap 120 690;wait 0.5;show"));
                // After the load the source is at rot 180; a tap in play turns it to 90, and a tap
                // in edit mode snaps it another quarter turn to 0.
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 90", o[1]);
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 0", o[2]);
                // Jigsaw: Save Map reloads the board, which then takes a drag of group f1 onto its target.
                Directory.CreateDirectory(Path.Combine(s.DataPath, "Assets/C_Game/G10212/Res/G10212/Map"));
                // The drag starts on cell (0,0) at (160,490) and is released on cell (1,2) at
                // (260,690).
                string j = s.Run("click BtnBrain;click Btn10212;click LevelItem1;click EditSaveMap;press 160 490;drag 260 690;release 260 690;wait 0.5;show", false, s.DataPath);
                Assert.Contains("FKPingTu(Clone) at (-1,0)", j);
            }
        }

        [Fact]
        public void MovePipeEditorBuildsSavesAndPlaysALevel()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string dir = Directory.CreateDirectory(Path.Combine(s.DataPath, "Assets/C_Game/G10211/Res/G10211/Map")).FullName;
                // 10211 level 1, cell (x,y) at 135+150x, 465+150y: erase the block (1,1), drag the straight (2,1) to (2,3),
                // a bend on (0,0) turned once; save, reload, play: slide the straight down into the gap and win.
                string o = s.Run("click BtnBrain;click Btn10211;click LevelItem1;click EditToggle;click EditErase;tap 285 615;press 435 615;drag 435 915;release 435 915;"
                    + "click EditItem2;tap 135 465;click EditItem12;tap 135 465;click EditSaveMap;click EditLoadMap;click EditToggle;press 435 915;drag 435 815;release 435 815;wait 2;show", false, s.DataPath);
                // The edited 10211 level 1 is saved as a 4x4 scene.
                Assert.Contains("map=\"3021612112315321802192212002\" scene=\"4_4\"", File.ReadAllText(Path.Combine(dir, "c1_mapInfo.xml")));
                // With 1.5-unit cells on a 4x4 board, cell (0,0) lies at (0-1.5)*1.5 = -2.25 on
                // both axes, so the placed bend sits there.
                Assert.Contains("PMBend(Clone) at (-2.25,-2.25)", o);
                // After save, load and a toggle back to play, the drag moves the straight and the
                // reloaded level is won.
                Assert.Contains("Result \"You Win!\"", o);
            }
        }
    }

    [Collection("Engine")]
    public class MapFileTests
    {
        /// <summary>
        /// A MapOperate that reads its chapter from the given XML string and writes every save to
        /// the given path.
        /// </summary>
        sealed class ChapterMap : MapOperate
        {
            readonly string m_save;
            public ChapterMap(string xml, string save)
            {
                // init runs before the root name is set and the XML is loaded.
                init();
                m_RootNode = "maps";
                m_mapXmlTree.LoadXml(xml);
                m_save = save;
            }
            /// <summary>
            /// Builds a detached map element of the same document, so SaveMap can insert it; the
            /// level attribute is "pipe1-level_" followed by the number.
            /// </summary>
            public XmlElement NewLevel(int level)
            {
                XmlElement e = m_mapXmlTree.CreateElement("map");
                e.SetAttribute("level", "pipe1-level_" + level);
                return e;
            }
            /// <summary>
            /// Sends saves to the temporary file instead of the game's chapter path.
            /// </summary>
            protected override string GetSaveFilePath() { return m_save; }
        }

        [Fact]
        public void ACommentInTheChapterFileIsPassedOverWhenFindingAndSavingALevel()
        {
            // FindMapInfo and SaveMap take the current game, chapter and level index from this
            // DataManager, so they are set first.
            DataManager data = StartTests.Catalogue();
            data.currentGameInfomation = data.getGameInfomationById(10208);
            data.currentGameChapter = data.currentGameInfomation.getChapteById(0);
            data.currentLevelIndex = 1;
            string save = Path.GetTempFileName();
            ChapterMap map = new ChapterMap("<maps><!-- chapter 1 --><map level=\"pipe1-level_1\" map=\"1\"/><map level=\"pipe1-level_3\" map=\"3\"/></maps>", save);
            // Level 1 is found even though a comment node is the first child of maps.
            Assert.Equal("1", map.FindMapInfo().GetAttribute("map"));
            data.currentLevelIndex = 2;
            // Level 2 has no entry in the file, so the save must add one.
            map.SaveMap(map.NewLevel(2));
            // Newlines are removed because "." in a regex does not match \n; the order 1, 2, 3
            // shows the new entry went between the two existing ones.
            Assert.Matches("level_1.*level_2.*level_3", File.ReadAllText(save).Replace("\n", ""));
            File.Delete(save);
        }
    }
}
