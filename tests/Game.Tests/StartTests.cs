/*
 * Checks the start screen and the game catalogue. The first tests script the Player host through
 * PlayerSession and read its dumps, logs and prefs file, while the rest load the catalogue,
 * chapters and save data in this process. Catalogue loads the data once per test process and is
 * shared with PipeBoardEngineTests, so DataManager state set in one test can still be there in the
 * next.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Game.Proj.Data;
using Game.Proj.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Being in the same xUnit collection as PipeBoardEngineTests keeps these in-process tests from
    /// running in parallel with those.
    /// </summary>
    [Collection("Engine")]
    public class StartTests
    {
        static string Prefs(PlayerSession s) { return File.ReadAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt")); }

        [Fact]
        public void StartShowsPassCountsAndSeedsCoins()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run("show");
                Assert.Contains("scene Start_Math24", o);
                // Each game button shows its pass count over its level total, all zero on a fresh
                // data path.
                foreach (string game in new[] { "Btn10108 *\n    Passed \"0/2\"", "Btn10109 *\n    Passed \"0/4\"", "Btn10110 *\n    Passed \"0/2\"", "Btn10111 *\n    Passed \"0/2\"", "BtnBrain *\n    Passed \"0/12\"" })
                    Assert.Contains(game, o);
                // A fresh start seeds 30 coins, the balance that the hint tests spend from.
                Assert.Contains("Coins\t30", Prefs(s));
            }
        }

        [Fact]
        public void SoundSwitchMutesAndIsKeptForTheNextStart()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // With logging on, this turns sound off, dumps the screen, then presses Rate, so
                // any sound request made after the mute would appear in the log.
                string o = s.Run("click BtnSoundOn;show;click BtnRate", true);
                Assert.Contains("BtnSoundOff *", o);
                Assert.Contains("SoundState\t0", Prefs(s));
                // Only the log after the SoundOff event is searched, since sounds may play before
                // the mute.
                Assert.DoesNotContain("PlaySound", o.Substring(o.IndexOf("CommonEvent:SoundOff")));
                // A second run on the same data path starts muted and then turns sound back on.
                o = s.Run("show;click BtnSoundOff;show", true);
                // The off button shows before the SoundOn event and the on button after it.
                Assert.Contains("BtnSoundOff *", o.Substring(0, o.IndexOf("CommonEvent:SoundOn")));
                Assert.Contains("BtnSoundOn *", o.Substring(o.IndexOf("CommonEvent:SoundOn")));
                Assert.Contains("SoundState\t1", Prefs(s));
            }
        }

        [Fact]
        public void RateRestoreAndLeaderboardReachThePlatform()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run("click BtnRate;click BtnRestore;click BtnLeaderboard", true);
                // Rate reaches the platform layer, which in this host logs the no Java VM message.
                Assert.Contains("no Java VM", o);
                // Restore and Leaderboard each log their event right before the platform call.
                Assert.Contains("CommonEvent:Restore\nCallPlantform", o);
                Assert.Contains("CommonEvent:GameCenter\nCallPlantform", o);
            }
        }

        [Fact]
        public void StartSetsTheConfiguredFrameRate()
        {
            GameObject go = new GameObject("App");
            // The object stays inactive while its fields are set, so the component's Awake and
            // OnEnable run only when SetActive(true) is called, with the fields already in place.
            go.SetActive(false);
            ApplicationManager app = go.AddComponent<ApplicationManager>();
            app.m_gameTypePath = "Data/StartMenu";
            app.m_gameDetailInfoPath = "Data/GameInfos";
            app.debugLog = true;
            app.frameRate = 30;
            go.SetActive(true);
            Assert.Equal(30, Application.targetFrameRate);
            UnityEngine.Object.Destroy(go);
            // Lets the deferred destroy happen before later tests.
            EngineHost.Step();
        }

        /// <summary>
        /// Loads the catalogue from the two data paths on first use only; later calls get the same
        /// DataManager singleton.
        /// </summary>
        static readonly Lazy<DataManager> s_catalogue = new Lazy<DataManager>(() =>
        {
            DataManager.GetInstance().init("Data/StartMenu", "Data/GameInfos");
            return DataManager.GetInstance();
        });
        internal static DataManager Catalogue() { return s_catalogue.Value; }

        [Fact]
        public void PassCountOfAnUnknownGameIsEmpty()
        {
            // An id with no game gives an empty pass text rather than an error.
            Assert.Equal("", Catalogue().getGamePassInfo(99999));
        }

        [Theory]
        [InlineData("Endless", "Star")]
        [InlineData("MaxLevel", "OnOff")]
        [InlineData("AllOpenLevel", "NoUse")]
        public void CatalogueRefusesLevelAndScoreTypesThatDoNotGo(string level, string score)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Chapter uiuse=\"UILevel\" leveltype=\"" + level + "\" scoretype=\"" + score + "\" game=\"Game10208\"/>");
            // Loading must throw for each of these pairings of level type and score type.
            Assert.ThrowsAny<Exception>(() => new GameChapter().loadInfoFromXml(null, 1020801, 2, 0, doc.DocumentElement, 0));
        }

        [Fact]
        public void AdParamsReadTheSameUnderACommaDecimalLocale()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so culture-sensitive
            // parsing would misread "1.5".
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<Chapter leveltype=\"MaxLevel\" scoretype=\"NoUse\" adWin=\"1.5\" adFail=\"0.5\"/>");
                GameChapter chapter = new GameChapter();
                chapter.loadInfoFromXml(null, 1020801, 2, 0, doc.DocumentElement, 0);
                Assert.Equal(1.5f, chapter.winAdParam);
                Assert.Equal(0.5f, chapter.failAdParam);
            }
            finally
            {
                // Restores the culture even when an assertion fails, so later tests on this thread
                // are unaffected.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("AllOpenLevel", 1020897)]
        [InlineData("CanSkipLevel", 1020898)]
        public void OpenAndSkippableChaptersCountEachPassedLevelAndCommitEachNewTotal(string level, int id)
        {
            DataManager data = Catalogue();
            data.currentGameInfomation = data.getGameInfomationById(10208);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Chapter uiuse=\"UILevel\" leveltype=\"" + level + "\" scoretype=\"Star\" game=\"Game10208\"/>");
            GameChapter chapter = new GameChapter();
            chapter.loadInfoFromXml(data.currentGameInfomation, id, 3, 0, doc.DocumentElement, 0);
            // Deleting this chapter's detail file makes the pass count start from zero every time
            // the test runs.
            File.Delete(Application.persistentDataPath + chapter.getDetailFileName());
            StringWriter log = new StringWriter();
            // Sends engine logs to the writer so the leaderboard commits can be counted.
            EngineHost.Output = log;
            EngineHost.PrintLogs = true;
            try
            {
                // Levels 1, 3 and 2 each raise the total; passing level 1 again does not.
                foreach (int levelId in new[] { 1, 3, 2, 1 })
                    GameSaveDataManager.GetInstance().doLevelPassDetail(chapter, new GameSaveDataManager.DetailData { levelId = levelId, star = 1 });
            }
            finally
            {
                // Puts the engine's output back even if a pass throws.
                EngineHost.Output = Console.Out;
                EngineHost.PrintLogs = false;
            }
            // Three distinct levels were passed, so the count is 3, and level 2 is marked passed
            // although it came after level 3.
            Assert.Equal(3, GameSaveDataManager.GetInstance().getChapterPassCnt(chapter));
            Assert.True(GameSaveDataManager.GetInstance().isLevelPass(chapter, 2));
            // Splitting on the message gives one more piece than there are occurrences, hence the
            // minus one.
            Assert.Equal(3, log.ToString().Split("DataManager CommitLeaderBoard").Length - 1);
        }
    }
}
