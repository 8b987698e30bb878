/*
 * Checks the Home screen's buttons from the fresh boot that Game gives every test. Buttons are
 * tapped by object name, and the tests then look at panels, PlayerPrefs, and the counters and
 * lists kept by the ad, Play Games and Application classes. State that has to outlive the program
 * is checked with Restart, which keeps the data folder. RemoteConfig writes its values before a
 * restart so they apply at the next start. PlayerPrefs are set directly to skip tutorials, move
 * the gift's wait back, or reset the ranking notice.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HomeTests : Game
    {
        [Fact]
        public void TheDailyGiftGivesHatsAndStartsACountdownThatSurvivesARestart()
        {
            // This is the hat count before the gift, so each gift can be measured against it.
            int hats = MagicHatManager.instance.GetNumOfMagicHat();
            Tap("ButtonGift");
            Host.Wait(1f);
            Assert.True(CanvasGift.instance);
            Assert.Equal(hats + FirebaseRemoteConfig.freeGiftValue, MagicHatManager.instance.GetNumOfMagicHat());
            // The countdown starts just under four hours and is still running after the restart
            // below.
            Assert.StartsWith("03:59:", CanvasHome.instance.textTime.text);
            Restart();
            Host.Wait(1f);
            // While the wait runs, the gift button keeps the inactive sprite.
            Assert.Equal(CanvasHome.instance.sprDeactive, CanvasHome.instance.btnGift.image.sprite);
            Assert.StartsWith("03:59:", CanvasHome.instance.textTime.text);
            // While it counts down, the gift button plays a reward video that opens the gift.
            Tap("ButtonGift");
            Host.Wait(0.5f);
            Assert.True(CanvasGift.instance.isWatchAds);
            // The video path pays the same gift again, so the total is twice freeGiftValue.
            Assert.Equal(hats + 2 * FirebaseRemoteConfig.freeGiftValue, MagicHatManager.instance.GetNumOfMagicHat());
            // Back two days later, the wait is over.
            PlayerPrefs.SetInt(CanvasHome.day_start_to_wait_gift, PlayerPrefs.GetInt(CanvasHome.day_start_to_wait_gift) - 2);
            Restart();
            Host.Wait(1f);
            // With the stored day lowered by 2, the next start shows the active sprite again.
            Assert.Equal(CanvasHome.instance.sprActive, CanvasHome.instance.btnGift.image.sprite);
        }

        [Fact]
        public void AChosenSkinIsUsedByLaterDealsAndKeptAfterARestart()
        {
            Tap("ButtonSkin");
            Host.Wait(0.5f);
            var skin = Object.FindObjectOfType<CanvasSkin>();
            // These are the four skin names in button order. On a fresh save the first skin's
            // button cannot be tapped.
            Assert.Equal(new[] { "Wooden", "Color", "Pattern", "Leather" }, skin.txtNames.Select(t => t.text));
            Assert.False(skin.buttons[0].interactable);
            Tap("ButtonSkin3");
            // The choice is saved at once under skin_number, before any restart.
            Assert.Equal(3, PlayerPrefs.GetInt("skin_number"));
            Restart();
            Assert.Equal(3, SkinManager.instance.currentSkin);
            // Marks the tutorial as seen so that Play opens the game scene directly.
            PlayerPrefs.SetInt(CanvasHome.key_first_open, 1);
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            var cell = BoardLogic.instance.CurrentBlocks[0].GetComponentInChildren<SingleBlock>();
            // Cell sprites are named skin3_ plus the cell's value under skin 3.
            Assert.Equal("skin3_" + cell.value, cell.GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void SettingsAndMoreGamesOpenAndTheNewGameIconLoadsFromItsAddress()
        {
            var icon = Path.Combine(DataFolder, "icon.png");
            // A 12×8 PNG is written so that its width can show that the icon came from this file.
            File.WriteAllBytes(icon, new Texture2D(12, 8).EncodeToPNG());
            // Tenx_NewGame holds the icon's address, here a local file path.
            RemoteConfig("{\"Tenx_NewGame\": \"" + icon + "\"}");
            Restart();
            Host.Wait(0.5f);
            Assert.True(CanvasHome.instance.buttonMoreGames.gameObject.activeSelf);
            Assert.Equal(12, CanvasHome.instance.buttonMoreGames.icon.sprite.texture.width);
            Tap("ButtonSetting");
            Assert.True(CanvasSetting.instance);
            Tap("ButtonMoregame");
            Host.Wait(0.5f);
            var more = Object.FindObjectOfType<CanvasMoregames>();
            Assert.Equal("Other games", more.txtTitle.text);
            Host.Execute("key escape");
            Host.Wait(0.5f);
            // Escape closes the more-games panel, and a destroyed Object tests false.
            Assert.False(more);
        }

        [Fact]
        public void SignInIsTriedAndTheLeaderboardAndStoreOpen()
        {
            // Boot tries to sign in exactly once.
            Assert.Equal(1, GooglePlayGames.PlayGamesPlatform.signInTries);
            Tap("ButtonLeaderboard");
            Assert.Equal(1, GooglePlayGames.PlayGamesPlatform.leaderboardShown);
            Tap("ButtonRate");
            // Rate opens the store page built from the app identifier.
            Assert.Equal("market://details?id=" + Application.identifier, Application.openedUrls.Single());
        }

        [Fact]
        public void PlayButtonsOpenTheGamesOnceTheTutorialsWereSeen()
        {
            // Both first-open keys are set, so the two play buttons open the game scenes instead
            // of the tutorials.
            PlayerPrefs.SetInt(CanvasHome.key_first_open, 1);
            PlayerPrefs.SetInt(CanvasHome.key_first_open_rotate, 1);
            Tap("ButtonPlayRotate");
            Host.Wait(0.5f);
            Assert.Equal("MainGameRotateNewLogic", Engine.activeScene);
            Assert.True(BoardLogic.instance.isRotateMode);
            Tap("ButtonPause");
            Tap("ButtonHome");
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            Assert.Equal("MainGameNewLogic", Engine.activeScene);
            Tap("ButtonPause");
            Tap("ButtonHome");
            Tap("ButtonTutorial");
            // Tutorial1 loads with no wait after the tap.
            Assert.Equal("Tutorial1", Engine.activeScene);
        }

        [Fact]
        public void SharingTheBoardWritesItsPictureAndPaysTheShareReward()
        {
            // Skips index 0 and maps each other index to (i / 6, i % 6), so i = 7 gives (1, 1).
            // That leaves 35 cells at value 0 and only (0, 0) free.
            var cells = Enumerable.Range(0, 36).Where(i => i > 0).Select(i => (i / 6, i % 6, 0)).ToArray();
            Play(false, 40, cells, (0, new[] { 1 }), (1, new[] { 1, 1 }), (1, new[] { 1, 1 }));
            // Filling (0, 0) ends the game, and the board's picture is then set on textImg.
            Place(0, 0, 0);
            Host.Wait(1.5f);
            Assert.NotNull(CanvasMainGame.instance.textImg.sprite);
            int hats = MagicHatManager.instance.GetNumOfMagicHat();
            Tap("ButtonShare");
            Host.Wait(0.2f);
            // The share panel shows that same picture and the final score.
            Assert.Equal(CanvasMainGame.instance.textImg.sprite, CanvasShareSocial.instance.imgBoardResult.sprite);
            Assert.Equal("40", CanvasShareSocial.instance.txtScore.text);
            // After two more seconds the PNG is in the temp folder, the share page has opened, and
            // shareSocialReward hats have been added.
            Host.Wait(2f);
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), "sharescore.png")));
            Assert.StartsWith("https://www.facebook.com/sharer/", Application.openedUrls.Single());
            Assert.Equal(hats + FirebaseRemoteConfig.shareSocialReward, MagicHatManager.instance.GetNumOfMagicHat());
        }

        [Fact]
        public void TheRankingNoticeOpensOnceAndShowsTheMedalForTheBestScore()
        {
            // Each entry is a percent and a score, with entries separated by "|". A best of 250
            // lies between the 200 and 300 entries. For it the test expects the 70% text, medal_2
            // at index 2 and medal_off_3 at index 3.
            RemoteConfig("{\"Tenx_RankingsInfo\": \"90,100|70,200|50,300|30,400|20,500|10,600\"}");
            PlayerPrefs.SetInt(ScoreManager.key_best_score, 250);
            // Removing this key makes the notice open at the next start. After it has been seen
            // once, the later restart shows it no more.
            PlayerPrefs.DeleteKey(CanvasHome.check_user_ver115);
            Restart();
            Host.Wait(0.5f);
            Assert.NotNull(Object.FindObjectOfType<CanvasShowNoti>());
            Tap("ButtonCheckItNow");
            Host.Wait(1f);
            Assert.Equal("You are in the top 70% of players", CanvasYourRanking.instance.txtDescription.text);
            Assert.Equal("medal_2", CanvasYourRanking.instance.scrollView.imgs[2].sprite.name);
            Assert.Equal("medal_off_3", CanvasYourRanking.instance.scrollView.imgs[3].sprite.name);
            Restart();
            Host.Wait(0.5f);
            Assert.Null(Object.FindObjectOfType<CanvasShowNoti>());
        }

        [Fact]
        public void TextsAreJapaneseWhenTheSystemLanguageIsJapanese()
        {
            // The language is read at boot, and the Game constructor clears it for the next test.
            System.Environment.SetEnvironmentVariable("PLAYER_LANGUAGE", "Japanese");
            Restart();
            Tap("ButtonMoregame");
            Host.Wait(0.5f);
            Assert.Equal("他のゲーム", Object.FindObjectOfType<CanvasMoregames>().txtTitle.text);
        }

        [Fact]
        public void TheBannerShowsUnlessAdsWereRemovedAndInterstitialsFollowTheRemotePercentages()
        {
            // The banner is shown at a fresh boot.
            Assert.True(GoogleMobileAds.Api.BannerView.last.visible);
            // The home interstitial is set to 100% and the replay and splash ones to 0%.
            // didRestore set to 1 means no banner is created at the next start.
            RemoteConfig("{\"Tenx_InterstitialHomePercent\": 100, \"Tenx_InterstitialReplayPercent\": 0, \"Tenx_InterstitialSplashAdsPercent\": 0}");
            PlayerPrefs.SetInt("didRestore", 1);
            PlayerPrefs.SetInt(CanvasHome.key_first_open, 1);
            Restart();
            Assert.Null(GoogleMobileAds.Api.BannerView.last);
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            Tap("ButtonPause");
            Tap("ButtonRestart");
            Host.Wait(0.5f);
            // With replay at 0%, restarting from pause shows no interstitial.
            Assert.Equal(0, GoogleMobileAds.Api.InterstitialAd.shownTotal);
            PlayerPrefs.SetInt("didRestore", 0);
            Tap("ButtonPause");
            Tap("ButtonHome");
            // With didRestore back at 0, going Home at 100% shows exactly one.
            Assert.Equal(1, GoogleMobileAds.Api.InterstitialAd.shownTotal);
        }
    }
}
