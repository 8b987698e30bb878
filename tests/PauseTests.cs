/*
 * Checks the pause menu of the main game: what it shows, how resume, escape and restart close it,
 * and which settings outlast a Restart of the app. PlayAndPause starts a game at score 30 with a 4
 * at (2, 2) and single blocks 1, 5 and 3 in the slots, then opens the menu. Each test goes on from
 * there.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PauseTests : Game
    {
        static void PlayAndPause()
        {
            Play(false, 30, new[] { (2, 2, 4) }, (0, new[] { 1 }), (0, new[] { 5 }), (0, new[] { 3 }));
            Tap("ButtonPause");
            Host.Wait(0.5f);
        }

        [Fact]
        public void PauseShowsTheScoresAndResumeOrEscapeCloseIt()
        {
            PlayAndPause();
            Assert.True(CanvasPause.instance.panelBgr.activeSelf);
            Assert.Equal("30", CanvasPause.instance.labelScore.text);
            // While paused, board touch is off; resume turns it back on.
            Assert.False(GameLogicController.instance.isEnableTouch);
            Tap("ButtonResume");
            Host.Wait(0.5f);
            Assert.False(CanvasPause.instance.panelBgr.activeSelf);
            Assert.True(GameLogicController.instance.isEnableTouch);
            Tap("ButtonPause");
            Host.Wait(0.5f);
            // The escape key closes the menu just as resume does.
            Host.Execute("key escape");
            Host.Wait(0.5f);
            Assert.False(CanvasPause.instance.panelBgr.activeSelf);
        }

        [Fact]
        public void RestartFromPauseEmptiesTheBoard()
        {
            PlayAndPause();
            Tap("ButtonRestart");
            Host.Wait(0.5f);
            // Restart clears both the prefilled (2, 2) and the starting 30 points.
            Assert.Equal(-1, Cell(2, 2));
            Assert.Equal(0, GameLogicController.instance.score);
            Assert.True(GameLogicController.instance.isEnableTouch);
        }

        [Fact]
        public void SoundAndVibrationTurnedOffStayOff()
        {
            PlayAndPause();
            Tap("ButtonSoundOn");
            Tap("ButtonVibrateOn");
            Tap("ButtonResume");
            Host.Wait(0.5f);
            // Counts the sounds played from here on; with sound off, the drop must add none.
            int sounds = AudioSource.playCount;
            // The 1 at (2, 3) brings row 2 to 4 + 1 = 5, so nothing clears.
            Place(0, 2, 3);
            Host.Wait(0.5f);
            Assert.Equal(sounds, AudioSource.playCount);
            // After the app restart the sound setting still reads 0. ButtonPlay returns to the
            // same board, which is why the next drop finds the 4 and the 1 in row 2.
            Restart();
            Assert.Equal(0, AudioManager.instance.CheckSoundIsOn());
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            Assert.False(GameLogicController.instance.CheckCanVibrate());
            // The 5 at (2, 4) makes row 2 4 + 1 + 5 = 10.
            Place(1, 2, 4);
            Host.Wait(2f);
            // Row 2 reached 10 and cleared, without vibrating.
            Assert.Equal(-1, Cell(2, 2));
            Assert.Equal(0, VibrationManager.count);
        }

        [Fact]
        public void TheThemeButtonTogglesDayAndNight()
        {
            PlayAndPause();
            // This setup starts on the night theme. btnDay switches to day, turns the pause panel
            // white and shows the night button, and the choice survives a Restart.
            Assert.False(CanvasBackground.instance.isDay);
            Tap("btnDay");
            Assert.True(CanvasBackground.instance.isDay);
            Assert.Equal(Color.white, CanvasPause.instance.panelBgr.GetComponent<UnityEngine.UI.Image>().color);
            Assert.True(CanvasPause.instance.btnNight.gameObject.activeSelf);
            Restart();
            Assert.True(CanvasBackground.instance.isDay);
        }

        [Fact]
        public void TheRewardVideoGivesHatsAndOnlyAReturnToTheAppGetsAnInterstitial()
        {
            // Sets the interstitial chance to 100 percent, then restarts so the game starts with
            // that config.
            RemoteConfig("{\"Tenx_InterstitialSplashAdsPercent\": 100}");
            Restart();
            PlayAndPause();
            int hats = MagicHatManager.instance.GetNumOfMagicHat();
            Tap("ButtonRewardAds");
            Host.Wait(0.5f);
            // The reward video adds between one and three hats, and the label follows the new
            // count.
            Assert.InRange(MagicHatManager.instance.GetNumOfMagicHat(), hats + 1, hats + 3);
            Assert.Equal(MagicHatManager.instance.GetNumOfMagicHat().ToString(), CanvasMainGame.instance.txtMagicHatQuantity.text);
            // The reward video brings no interstitial, while leaving and returning to the app
            // shows exactly one.
            Assert.Equal(0, GoogleMobileAds.Api.InterstitialAd.shownTotal);
            Host.Execute("pause");
            Host.Execute("resume");
            Assert.Equal(1, GoogleMobileAds.Api.InterstitialAd.shownTotal);
        }
    }
}
