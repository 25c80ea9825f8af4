/*
 * Checks the menu scenes: the brain menu with each game's pass count, the detail menu with
 * chapters, locks and level cells, and the level menu. It also covers star cards and the saving of
 * the chosen chapter. Most tests run a fresh PlayerSession, sometimes over a prefs file written
 * first, and search its scene dumps and event lines. Others build a menu component or the scene
 * controller directly in the engine host. The class belongs to the "Engine" xUnit collection, so
 * its tests never run in parallel with other classes in that collection.
 */
using System.IO;
using System.Linq;
using Game.Base;
using Game.Proj;
using Game.Proj.Manager;
using Game.Proj.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MenuTests
    {
        static string Prefs(PlayerSession s) { return File.ReadAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt")); }

        /// <summary>
        /// Creates the data folder before the first run so a prefs file can be placed in it,
        /// letting a test start with passes already saved.
        /// </summary>
        static string Run(string commands, string prefs = null)
        {
            using (PlayerSession s = new PlayerSession())
            {
                Directory.CreateDirectory(s.DataPath);
                if (prefs != null) File.WriteAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt"), prefs);
                return s.Run(commands, true);
            }
        }

        [Fact]
        public void BrainMenuShowsPassCountsOpensAGameAndGoesBack()
        {
            // BtnBack logs click 999 and loads the start scene. Opening game 10209 from the brain
            // menu lands on its detail scene.
            string o = Run("click BtnBrain;show;click BtnBack;show;click BtnBrain;click Btn10209;show");
            Assert.Contains("Btn10208 *\n    Passed \"0/4\"\n  Btn10209 *\n    Passed \"0/2\"", o);
            Assert.Contains("Btn10212 *\n    Passed \"0/2\"", o);
            Assert.Contains("Menu_Brain_Math24 MenuClick:999\nSceneController DirectLoadScene:Start_Math24", o);
            Assert.Contains("scene MenuDetail_Math24", o.Substring(o.IndexOf("MenuClick:10209")));
        }

        [Fact]
        public void DetailMenuListsChaptersWithTheirLockAndLevelCells()
        {
            string o = Run("click BtnBrain;click Btn10208;show");
            Assert.Contains("Title \"Pipes\"\n    Passed \"0/4\"\n    Chapter \"Chapter 1\"", o);
            // Chapter 1 is selected, and chapter 2 shows a lock needing 2 passes. Within chapter
            // 1, only level 1 is open.
            Assert.Contains("Name \"Chapter 1\"\n        Progress \"0/2\"\n        Select\n", o);
            Assert.Contains("Name \"Chapter 2\"\n        Progress \"0/2\"\n        ChapterLock\n          Need \"2\"", o);
            Assert.Contains("LevelItem1 *\n          LevelNum1 \"1\"\n        LevelItem2 *\n          Lock2", o);
        }

        [Fact]
        public void TimesAndStarChapterShowsOneStarCardPerLevel()
        {
            // The second chapter of 10109 lists its levels as star cards: level 1 with three stars
            // and a 0ms time, and level 2 locked.
            string o = Run("click Btn10109;click ChapterItem(Clone)#2;show");
            Assert.Contains("Chapter \"Chapter 2\"", o);
            Assert.Contains("LevelStar(Clone) *\n        LeveIndex \"1\"\n        star1\n        star2\n        star3\n        Times \"0ms\"\n"
                + "      LevelStar(Clone) *\n        Lock\n", o);
            Assert.DoesNotContain("LevelGrid", o.Substring(o.LastIndexOf("scene ")));
        }

        [Fact]
        public void LockedChapterKeepsTheSelection()
        {
            using (PlayerSession s = new PlayerSession())
            {
                string o = s.Run("click BtnBrain;click Btn10208;click ChapterItem(Clone)#2;show", true);
                // Only text after the click event on the locked chapter is checked. No grid
                // refresh follows, chapter 1 stays shown and selected, and the saved choice stays
                // 1.
                string after = o.Substring(o.IndexOf("LeftMenuEvent:1020802"));
                Assert.DoesNotContain("MenuGridRefresh", after);
                Assert.Contains("Chapter \"Chapter 1\"", after);
                Assert.Contains("Progress \"0/2\"\n        Select\n", after);
                Assert.Contains("menu_10208\t1", Prefs(s));
            }
        }

        [Fact]
        public void ChosenChapterIsRememberedForTheNextVisit()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The choice of chapter 2 is saved as soon as it is clicked, and the next visit
                // opens on it with its star cards.
                s.Run("click Btn10109;click ChapterItem(Clone)#2");
                Assert.Contains("menu_10109\t2", Prefs(s));
                string o = s.Run("click Btn10109;show");
                Assert.Contains("Chapter \"Chapter 2\"", o);
                Assert.Contains("LevelStars", o);
            }
        }

        [Theory]
        [InlineData("click Btn10109", "Start_Math24")]
        [InlineData("click BtnBrain;click Btn10208", "Menu_Brain_Math24")]
        public void DetailBackGoesToStartOrTheBrainMenu(string open, string back)
        {
            // Back returns to wherever the detail menu was opened from: the start scene for 10109,
            // the brain menu for 10208.
            Assert.Contains("scene " + back, Run(open + ";click BtnBack;show"));
        }

        [Fact]
        public void LevelMenuShowsTheChapterGridAndGoesBackToStart()
        {
            string o = Run("click Btn10108;show;click BtnBack;show");
            Assert.Contains("Title \"24 Points\"\n    Passed \"0/2\"", o);
            Assert.Contains("LevelItem1 *\n          LevelNum1 \"1\"\n        LevelItem2 *\n          Lock2", o);
            Assert.Contains("BackToMain MenuClick:999\nSceneController DirectLoadScene:Start_Math24", o);
        }

        [Theory]
        [InlineData("click Btn10108;click LevelItem2", "Level_Math24")]
        [InlineData("click Btn10109;click LevelItem2", "MenuDetail_Math24")]
        [InlineData("click Btn10109;click ChapterItem(Clone)#2;click LevelStar(Clone)#2", "MenuDetail_Math24")]
        public void LockedLevelChangesNothing(string commands, string scene)
        {
            // No Game scene is loaded, and the last dump is still the menu the click came from.
            string o = Run(commands + ";show");
            Assert.DoesNotContain("DirectLoadScene:Game", o);
            Assert.Contains("scene " + scene, o.Substring(o.LastIndexOf("scene ")));
        }

        [Fact]
        public void StarCardOpensTheChapterGameScene()
        {
            // The star card raises the right-menu event and loads Game10108.
            string o = Run("click Btn10109;click ChapterItem(Clone)#2;click LevelStar(Clone);show");
            Assert.Contains("RightMenuEvent:1", o);
            Assert.Contains("SceneController DirectLoadScene:Game10108", o);
            Assert.Contains("scene Game10108", o);
        }

        [Fact]
        public void PassedLevelsShowAndOpenTheNext()
        {
            // The prefs hold one saved entry each for 10108 and 10208.
            string o = Run("click Btn10108;show;click BtnBack;click BtnBrain;show;click Btn10208;click ChapterItem(Clone)#2;show",
                "LevelDetail10108001_1\t2\nLevelDetail10208001_1\t3\n");
            // With those entries, 24 points counts 1/2 with level 1 marked and level 2 open. Pipes
            // counts 2/4, which meets chapter 2's threshold of 2, so that chapter opens and is
            // shown selected.
            Assert.Contains("Passed \"1/2\"", o);
            Assert.Contains("LevelItem1 *\n          LevelNum1 \"1\"\n          Select1\n        LevelItem2 *\n          LevelNum2 \"2\"", o);
            Assert.Contains("Btn10208 *\n    Passed \"2/4\"", o);
            Assert.Contains("Chapter \"Chapter 2\"", o);
            Assert.Contains("Name \"Chapter 1\"\n        Progress \"2/2\"\n      ChapterItem(Clone) *\n        Name \"Chapter 2\"\n        Progress \"0/2\"\n        Select\n", o);
        }

        [Fact]
        public void ChapterLocksUntilTheGamePassCountReachesItsThresholdAndPlaysItsLock()
        {
            MenuChapter item = Object.Instantiate(Resources.Load<GameObject>("Prefabs/ChapterItem")).GetComponent<MenuChapter>();
            item.m_chapterName = null; // its name needs the language manager of a running app
            var chapter = StartTests.Catalogue().getGameInfomationById(10208).getChapteById(1);
            // The last argument is the game's pass count. At 1 the chapter stays locked and its
            // HintScale animation plays; at 2 it unlocks.
            item.RefreshChapterInfo(2, chapter, EventDefine.EventMenuLeftMenu, 1);
            Assert.Equal(1020802, item.m_buttonClick.eventIdExt);
            Assert.True(item.IsLock());
            Assert.True(item.m_lockAnimation.IsPlaying("HintScale"));
            item.RefreshChapterInfo(2, chapter, EventDefine.EventMenuLeftMenu, 2);
            Assert.False(item.IsLock());
            Object.Destroy(item.gameObject);
        }

        [Fact]
        public void ASecondFadeAndLoadWhileTheFirstIsSwitchingIsDropped()
        {
            SceneController scenes = new GameObject("Scenes").AddComponent<SceneController>();
            scenes.faderCanvasGroup = scenes.gameObject.AddComponent<CanvasGroup>();
            int switches = 0;
            // Counts each event 201 as one scene switch.
            CallBack<string> heard = name => switches++;
            EventCenter.AddListener(201, heard);
            scenes.FadeAndLoadScene("Menu_Brain_Math24", 0.1f);
            // Steps the engine until the first switch is heard, for at most 60 frames; the second
            // load request comes right after it.
            for (int i = 0; i < 60 && switches == 0; i++) EngineHost.Step();
            scenes.FadeAndLoadScene("Start_Math24", 0.1f);
            for (int i = 0; i < 60; i++) EngineHost.Step();
            // Removed so that switches made by later tests do not reach this counter.
            EventCenter.RemoveListener(201, heard);
            Object.Destroy(scenes.gameObject);
            // Destroy takes effect at the end of a frame, so one extra step completes it before
            // the next test.
            EngineHost.Step();
            // Sixty more frames brought no second switch, which shows the second load was dropped.
            Assert.Equal(1, switches);
        }

        [Fact]
        public void StarCardReusedForALockedLevelNoLongerOpensTheLevelItShowed()
        {
            LanguageInfo language = new GameObject("Language").AddComponent<LanguageInfo>();
            MenuLevelTimeStar card = Object.Instantiate(Resources.Load<GameObject>("Prefabs/LevelStar")).GetComponent<MenuLevelTimeStar>();
            ButtonClick button = card.GetComponent<ButtonClick>();
            var chapter = StartTests.Catalogue().getGameInfomationById(10109).getChapteById(1);
            // Index 0 of the chapter is open, so its button raises the right-menu event.
            card.RefreshGridInfo(0, chapter, 0, EventDefine.EventMenuRigthMenu);
            Assert.Equal(EventDefine.EventMenuRigthMenu, button.eventType);
            // When the same card is refreshed for locked index 1, it shows its Lock and its button
            // raises no event.
            card.RefreshGridInfo(1, chapter, 0, EventDefine.EventMenuRigthMenu);
            Assert.True(card.transform.Find("Lock").gameObject.activeSelf);
            Assert.Equal(EventDefine.NoEvent, button.eventType);
            Object.Destroy(card.gameObject);
            Object.Destroy(language.gameObject);
            EngineHost.Step();
        }
    }
}
