using System;
using System.IO;
using System.Xml;
using Game.Proj.Data;
using Game.Proj.Manager;
using Xunit;

namespace Game.Tests
{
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
                foreach (string game in new[] { "Btn10108 *\n    Passed \"0/2\"", "Btn10109 *\n    Passed \"0/4\"", "Btn10110 *\n    Passed \"0/2\"", "Btn10111 *\n    Passed \"0/2\"", "BtnBrain *\n    Passed \"0/12\"" })
                    Assert.Contains(game, o);
                Assert.Contains("Coins\t30", Prefs(s));
            }
        }

        [Fact]
        public void SoundSwitchMutesAndIsKeptForTheNextStart()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run("click BtnSoundOn;show;click BtnRate", true);
                Assert.Contains("BtnSoundOff *", o);
                Assert.Contains("SoundState\t0", Prefs(s));
                Assert.DoesNotContain("PlaySound", o.Substring(o.IndexOf("CommonEvent:SoundOff")));
                o = s.Run("show;click BtnSoundOff;show", true);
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
                Assert.Contains("no Java VM", o);
                Assert.Contains("CommonEvent:Restore\nCallPlantform", o);
                Assert.Contains("CommonEvent:GameCenter\nCallPlantform", o);
            }
        }

        [Fact]
        public void RemoveAdsAnswersUnpaid()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run("click BtnRemoveAds", true);
                Assert.Contains("CommonEvent:Buy", o);
                Assert.DoesNotContain("soundmath24", Prefs(s));
                Assert.Contains("Coins\t30", Prefs(s));
                Assert.Contains("noad\t0", Prefs(s));
            }
        }

        [Theory]
        [InlineData("Btn10108", "Level_Math24")]
        [InlineData("Btn10109", "MenuDetail_Math24")]
        [InlineData("BtnBrain", "Menu_Brain_Math24")]
        public void MenuButtonsOpenTheirScreens(string button, string scene)
        {
            using (PlayerSession s = new PlayerSession())
                Assert.Contains("scene " + scene, s.Run("click " + button + ";show"));
        }

        static readonly Lazy<DataManager> s_catalogue = new Lazy<DataManager>(() =>
        {
            DataManager.GetInstance().init("Data/StartMenu", "Data/GameInfos");
            return DataManager.GetInstance();
        });
        internal static DataManager Catalogue() { return s_catalogue.Value; }

        [Fact]
        public void PassCountsForOneSeveralAndUnknownGames()
        {
            DataManager data = Catalogue();
            Assert.Equal("0/2", data.getGamePassInfo(10108));
            Assert.Equal("0/12", data.getGameListPassInfo(new System.Collections.Generic.List<int> { 10208, 10209, 10210, 10211, 10212 }));
            Assert.Equal("", data.getGamePassInfo(99999));
        }

        [Fact]
        public void ChaptersCarryIdsAndLocksFromTheCatalogue()
        {
            GameInfomation pipe = Catalogue().getGameInfomationById(10208);
            Assert.Equal(1020801, pipe.getChapteById(0).chapterId);
            Assert.Equal(0, pipe.getChapteById(0).unlockInfo);
            Assert.Equal(1020802, pipe.getChapteById(1).chapterId);
            Assert.Equal(2, pipe.getChapteById(1).unlockInfo);
        }

        [Theory]
        [InlineData("Endless", "Star")]
        [InlineData("MaxLevel", "OnOff")]
        [InlineData("AllOpenLevel", "NoUse")]
        public void CatalogueRefusesLevelAndScoreTypesThatDoNotGo(string level, string score)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Chapter uiuse=\"UILevel\" leveltype=\"" + level + "\" scoretype=\"" + score + "\" game=\"Game10208\"/>");
            Assert.ThrowsAny<Exception>(() => new GameChapter().loadInfoFromXml(null, 1020801, 2, 0, doc.DocumentElement, 0));
        }
    }
}
