/*
 * Drives the normal mode's game-over cases. Each test resumes an almost full 6×6 board through
 * Play, drops a block with Place, and waits 1.5 seconds for the end-of-game checks. It then
 * asserts which panel opened: the ask panel when hats are left, the ads panel without them, or the
 * final game-over panel. Last it checks what tapping that panel's buttons leaves behind.
 * PlayToTheAskPanel is the lead-in shared by the ask-panel tests.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameOverTests : Game
    {
        /// <summary>
        /// With an empty dictionary every filled cell gets value 0 through GetValueOrDefault.
        /// </summary>
        static void PlayAlmostFull(int score, params (int r, int c)[] free) => PlayAlmostFull(score, new Dictionary<(int, int), int>(), free);

        /// <summary>A board of zeros but the given values, with the given cells left free; the first slot holds one cell, the others two.</summary>
        static void PlayAlmostFull(int score, Dictionary<(int, int), int> values, params (int r, int c)[] free)
        {
            var cells = new List<(int, int, int)>();
            // Walks all 36 cells row by row, skipping the free ones. For example, free (0, 0) and
            // (5, 5) give 34 entries, each taking its value from values, or 0 when the cell is not
            // in it.
            for (int r = 0; r < 6; r++)
                for (int c = 0; c < 6; c++)
                    if (!free.Contains((r, c))) cells.Add((r, c, values.GetValueOrDefault((r, c))));
            // Slot 0 uses prefab 0 with one value, and slots 1 and 2 use prefab 1 with two values.
            // Since rotate is false, this is the normal mode's saved progress.
            Play(false, score, cells.ToArray(), (0, new[] { 1 }), (1, new[] { 1, 1 }), (1, new[] { 1, 1 }));
        }

        static void PlayToTheAskPanel()
        {
            PlayAlmostFull(40, (0, 0), (5, 5));
            // The one-cell block fills (0, 0), so only (5, 5) stays free. Neither two-cell block
            // fits there, and the test expects the ask panel.
            Place(0, 0, 0);
            Host.Wait(1.5f);
            Assert.True(CanvasGameoverAsk.instance);
        }

        [Fact]
        public void WithHatsLeftTheAskPanelTradesAHatToPlayOn()
        {
            PlayToTheAskPanel();
            Assert.Equal("40", CanvasGameoverAsk.instance.txtScore.text);
            // The ask panel goes with gameover 1; for the same board with no hats, the ads test
            // expects 2.
            Assert.Equal(1, GameLogicController.instance.gameover);
            Tap("ButtonUseMagicHat");
            Host.Wait(0.5f);
            // One hat is spent, which leaves 2 on a fresh save.
            Assert.Equal(2, MagicHatManager.instance.GetNumOfMagicHat());
            // Playing on deals a one-cell block, which is then dropped on (5, 5), the last free
            // cell; Cell returns -1 only for an empty cell.
            Assert.Contains(BoardLogic.instance.CurrentBlocks, b => b.transform.childCount == 1);
            Assert.True(GameLogicController.instance.isEnableTouch);
            Assert.True(GameLogicController.instance.isPlaying);
            Place(BoardLogic.instance.CurrentBlocks.First(b => b.transform.childCount == 1).GetComponent<BlockBehavior>().index, 5, 5);
            Host.Wait(0.5f);
            Assert.NotEqual(-1, Cell(5, 5));
        }

        [Fact]
        public void WithoutHatsTheAdsPanelPlaysAVideoToPlayOn()
        {
            PlayAlmostFull(40, (0, 0), (5, 5));
            // With no hats left, the same move has to open the ads panel instead.
            MagicHatManager.instance.SetNumOfMagicHat(0);
            Place(0, 0, 0);
            Host.Wait(1.5f);
            Assert.True(CanvasGameoverAds.instance);
            Assert.Equal(2, GameLogicController.instance.gameover);
            Tap("ButtonWatchAds");
            Host.Wait(0.5f);
            // The video is counted by the ad class's shown counter. The hat count staying 0 shows
            // that this continue costs no hat.
            Assert.Equal(1, GoogleMobileAds.Api.RewardBasedVideoAd.Instance.shown);
            Assert.Contains(BoardLogic.instance.CurrentBlocks, b => b.transform.childCount == 1);
            Assert.Equal(0, MagicHatManager.instance.GetNumOfMagicHat());
            Assert.True(GameLogicController.instance.isEnableTouch);
        }

        [Fact]
        public void TheBackKeyAtTheAskPanelDoesNotResumeThePausePanelClosedBefore()
        {
            PlayAlmostFull(40, (0, 0), (5, 5));
            // The pause panel is opened and closed before the game ends. Escape at the ask panel
            // must then leave touch off rather than resume play as if that panel were still open.
            Tap("ButtonPause");
            Tap("ButtonResume");
            Host.Wait(0.5f);
            Place(0, 0, 0);
            Host.Wait(1.5f);
            Assert.True(CanvasGameoverAsk.instance);
            Host.Execute("key escape");
            Host.Wait(0.5f);
            Assert.False(GameLogicController.instance.isEnableTouch);
        }

        [Fact]
        public void AGameLeftFromTheAskPanelIsNotResumed()
        {
            PlayToTheAskPanel();
            Tap("ButtonPause");
            Tap("ButtonHome");
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            // Leaving through pause and Home and then playing again starts from score 0 with (3,
            // 3) empty, so the saved full board was dropped.
            Assert.Equal(0, GameLogicController.instance.score);
            Assert.Equal(-1, Cell(3, 3));
        }

        [Fact]
        public void ABoardWhoseFreeCellsLieOnlyInLinesOverTenIsFullAndOffersNoContinue()
        {
            // Row 0 and column 0 sum 11, so no one-cell block can help at (0, 0).
            PlayAlmostFull(40, new Dictionary<(int, int), int> { [(0, 1)] = 6, [(0, 2)] = 5, [(1, 0)] = 6, [(2, 0)] = 5 }, (0, 0), (5, 5));
            // Filling (5, 5) leaves (0, 0) as the only free cell, in a row and a column that
            // already sum 11. The test expects the final panel there, not the ask panel.
            Place(0, 5, 5);
            Host.Wait(1.5f);
            Assert.False(CanvasGameoverAsk.instance);
            Assert.True(CanvasGameover.instance);
        }

        [Fact]
        public void AFullBoardEndsTheGameAndPostsTheScore()
        {
            PlayAlmostFull(40, (0, 0));
            // With only (0, 0) free, the one-cell block leaves no empty cell at all.
            Place(0, 0, 0);
            Host.Wait(1.5f);
            Assert.True(CanvasGameover.instance);
            Assert.Equal("40", CanvasGameover.instance.txtScore.text);
            Assert.Equal("40", CanvasGameover.instance.txtBestScore.text);
            // The leaderboard class records each posted score as "id:score", and the game posts
            // exactly one.
            Assert.Equal("YOUR_LEADERBOARD_ID:40", GooglePlayGames.PlayGamesPlatform.reports.Single());
            Assert.False(GameLogicController.instance.isPlaying);
            Tap("ButtonRestart");
            Host.Wait(0.5f);
            // Restart clears the board, deals 3 new slot blocks and resets the score, while the
            // normal mode's best of 40 is kept.
            Assert.Equal(-1, Cell(3, 3));
            Assert.Equal(3, BoardLogic.instance.CurrentBlocks.Count);
            Assert.Equal("0", CanvasMainGame.instance.txtScore.text);
            Assert.True(GameLogicController.instance.isEnableTouch);
            Assert.Equal(40, ScoreManager.GetBestScoreNonRotate());
        }

        [Fact]
        public void TheGameOverPanelGoesHomeAndTheFinishedGameIsNotResumed()
        {
            PlayAlmostFull(40, (0, 0));
            Place(0, 0, 0);
            Host.Wait(1.5f);
            Tap("ButtonHome");
            Host.Wait(0.2f);
            Assert.Equal("Home", Engine.activeScene);
            Assert.Equal("40", CanvasHome.instance.bestScore.text);
            // The restart keeps the saves, but Play must still open an empty game with score 0.
            Restart();
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            Assert.Equal(0, GameLogicController.instance.score);
            Assert.Equal(-1, Cell(3, 3));
        }
    }
}
