/*
 * Drives the pipe game 10208 through scripted PlayerSession runs and checks the coin balance, hint
 * price, rewarded and interstitial ads, share, review prompt and purchase handling. The checks
 * read the printed scene dumps, the log and the saved PlayerPrefs.txt. A run's output is split on
 * "scene ", so element n is what the n-th show printed and element 0 is what came before the first
 * show. The last two tests skip the session and call the ad helper directly. The class is in the
 * Engine collection, so xUnit runs none of its tests in parallel with the other tests of that
 * collection.
 */
using System.IO;
using Game.Base;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Game.Tests
{
    /// <summary>Coins, hints, ads, share, review and purchases in the pipe game 10208 (hint price 2, hintOnce), through Player.</summary>
    [Collection("Engine")]
    public class CoinsTests
    {
        const string Level1 = "click BtnBrain;click Btn10208;click LevelItem1;";
        const string Win = "Result \"You Win!\"";

        /// <summary>
        /// Seeds a session's prefs before it runs: every space becomes a tab, so "Coins 1\n" is
        /// stored as "Coins\t1", the same form the assertions read back; a value therefore cannot
        /// hold a space.
        /// </summary>
        static PlayerSession WithPrefs(string lines)
        {
            PlayerSession s = new PlayerSession();
            // The data folder may not exist yet for a new session, and File.WriteAllText needs it.
            Directory.CreateDirectory(s.DataPath);
            File.WriteAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt"), lines.Replace(" ", "\t"));
            return s;
        }

        [Fact]
        public void TooFewCoinsRefuseTheHintShowThePriceAndOfferAVideo()
        {
            using (PlayerSession s = WithPrefs("Coins 1\n"))
            {
                // With 1 coin and a price of 2, o[1] is the level before the hint, o[2] is right
                // after the refused hint, and o[3] is one second later, once the video's reward
                // has landed: 1 + 10 = 11.
                string[] o = s.Run(Level1 + "show;click BtnHint;show;wait 1;show", true).Split("scene ");
                Assert.Contains("Coin \"1\"", o[1]);
                Assert.Contains("Price \"2\"", o[1]);
                Assert.Contains("Tip \"Not enough coins: a hint costs 2\"", o[2]);
                Assert.DoesNotContain(Win, o[2]);
                Assert.Contains("Ads: show Rewarded_Android", o[2]);
                Assert.Contains("Coin \"11\"", o[3]);
            }
        }

        [Fact]
        public void VideoButtonPlaysARewardedVideoForTenCoinsWhileAdsAreOn()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // No prefs are seeded, so 40 after one video means a new session starts at 30 and
                // the reward adds 10.
                string o = s.Run(Level1 + "show;click BtnVideo;show", true);
                Assert.Contains("BtnVideo *", o);
                Assert.Contains("Ads: show Rewarded_Android", o);
                Assert.Contains("Coin \"40\"", o);
                Assert.Contains("CoinAdd \"+10\"", o);
                // The reward is written back to the prefs file, not only shown.
                Assert.Contains("Coins\t40", File.ReadAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt")));
            }
            // With noad stored, the video button is not offered at all.
            using (PlayerSession s = WithPrefs("noad 1\n"))
                Assert.DoesNotContain("BtnVideo", s.Run(Level1 + "show"));
        }

        [Fact]
        public void TheSecondWinPassesTheThresholdAndShowsAnInterstitial()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // Two wins, each bought with a hint; o[0] holds the log of the first win and o[1]
                // that of the second.
                string[] o = s.Run(Level1 + "click BtnHint;wait 2;show;click BtnNext;click BtnHint;wait 2", true).Split("scene ");
                // The first win raises the counter to 2, which reaches the first threshold without
                // showing anything; the second raises it to 4, moves the index on and shows an
                // interstitial.
                Assert.Contains("m_adParamIndex:0 m_adCurParam:2", o[0]);
                Assert.DoesNotContain("Ads: show Interstitial", o[0]);
                Assert.Contains("m_adParamIndex:1 m_adCurParam:4", o[1]);
                Assert.Contains("Ads: show Interstitial_Android", o[1]);
            }
        }

        [Fact]
        public void ShareResetsTheLevelAndAsksTheAndroidBridge()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The tap at (120,690) turns the source at cell (0,2); after Share the source is
                // back at rot 180, its starting rotation. The Android bridge throws "no Java VM"
                // because no Java runtime is present under test, and the exception is logged.
                string o = s.Run(Level1 + "tap 120 690;wait 0.5;click BtnShare;show", true);
                Assert.Contains("PipeHeard(Clone) at (-2.4,0) rot 180", o);
                Assert.Contains("ShareHelper ShareAndroidScreenshot\nCommonEventEnum.ShareAndroidScreenshot System.Exception: no Java VM", o);
            }
        }

        [Fact]
        public void TheFiftiethPlayAsksForAReview()
        {
            // Starting from 49 stored plays, winning and pressing Next makes the fiftieth, which
            // logs the review state and then calls the platform.
            using (PlayerSession s = WithPrefs("UserPlayCnt 49\n"))
                Assert.Contains("m_isNewReview:False\nCallPlantform", s.Run(Level1 + "click BtnHint;wait 2;click BtnNext", true));
        }

        [Fact]
        public void BuyingAnswersUnpaidAndOnlyAStoredBuyAllMakesHintsFree()
        {
            using (PlayerSession s = new PlayerSession())
            {
                // The purchase buttons only forward a request: the balance stays 30, the video
                // button stays, and nothing is stored under soundmath24.
                string o = s.Run("click BtnRemoveAds;" + Level1 + "click BtnBuy;show", true);
                Assert.Contains("BuyHelper buykey:skipall\nCallPlantform", o);
                Assert.Contains("Coin \"30\"", o);
                Assert.Contains("BtnVideo *", o);
                Assert.DoesNotContain("soundmath24", File.ReadAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt")));
            }
            // A stored soundmath24 makes hints free: with 1 coin, below the price of 2, the hint
            // still wins, the counter shows CoinEndless instead of a number, and the saved balance
            // stays 1.
            using (PlayerSession s = WithPrefs("soundmath24 1\nCoins 1\n"))
            {
                string o = s.Run(Level1 + "click BtnHint;wait 2;show");
                Assert.Contains(Win, o);
                Assert.Contains("CoinEndless", o);
                Assert.DoesNotContain("Coin \"", o);
                Assert.Contains("Coins\t1", File.ReadAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt")));
            }
        }

        [Fact]
        public void AVideoThatFailsToShowIsLoadedAgainAndTheButtonComesBack()
        {
            // The helper is used through its shared instance, so one is created only when none
            // exists yet; Step lets the engine run the new components' startup before they are
            // used.
            if (GameAdHelper.instance == null)
            {
                new GameObject("Ads").AddComponent<UnityAds>().gameObject.AddComponent<GameAdHelper>();
                EngineHost.Step();
            }
            Advertisement.Initialize("test", false, true, null);
            UnityReward reward = new UnityReward();
            reward.LoadRewardAd("Rewarded_Android");
            GameAdHelper.instance.PlayRewardVideo();
            // While a video is playing, the reward button is not offered.
            Assert.False(GameAdHelper.instance.CanShowRewardButton());
            // Feeding the show-failure callback makes the helper load the video again, so the
            // button becomes available again.
            reward.OnUnityAdsShowFailure("Rewarded_Android", UnityAdsShowError.NOT_READY, "network lost");
            Assert.True(GameAdHelper.instance.CanShowRewardButton());
            // Destroy only takes effect at the end of a frame, so Step completes the removal
            // before another test looks for the instance.
            Object.Destroy(GameAdHelper.instance.gameObject);
            EngineHost.Step();
        }

        [Fact]
        public void FailsAndWinsCountTowardTheSameThresholds()
        {
            // Fails (1) reach the first threshold, 2, which only loads; a win (2) reaches 4, which shows.
            GameObject go = new GameObject("Ads");
            go.AddComponent<UnityAds>();
            // A new helper, so both counters start from zero.
            GameAdHelper ads = go.AddComponent<GameAdHelper>();
            EngineHost.Step();
            Assert.False(ads.AdParamUpdate(AdParam.eGameAdFail, 1));
            Assert.False(ads.AdParamUpdate(AdParam.eGameAdFail, 1));
            Assert.True(ads.AdParamUpdate(AdParam.eGameAdWin, 2));
        }
    }
}
