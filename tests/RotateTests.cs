/*
 * Checks the rotate mode that Play's first argument turns on. A tap turns a dealt block, and a
 * block that fits only once turned keeps the game from ending. A turn hint appears after idle
 * time, and the mode keeps its own best score and leaderboard.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RotateTests : Game
    {
        [Fact]
        public void ATapTurnsTheBlockAndItsLayout()
        {
            Play(true, 0, new (int, int, int)[0], (1, new[] { 1, 2 }), (0, new[] { 1 }), (0, new[] { 1 }));
            var block = Slot(0);
            Host.Press(block.transform.position.x, block.transform.position.y);
            Host.Wait(0.3f);
            // The tap turns the two-cell block 90 degrees and switches its layout to the second
            // entry of its rotation list.
            Assert.Equal(90, Mathf.RoundToInt(block.transform.eulerAngles.z));
            Assert.Equal(ListPosition.block_2_1_list_rotate[1], block.GetComponent<BlockBehavior>().GetListPosition());
            Place(0, 1, 0);
            Host.Wait(0.5f);
            // Turned a quarter to the left, the first cell sits under the second.
            Assert.Equal(1, Cell(1, 0));
            Assert.Equal(2, Cell(0, 0));
        }

        [Fact]
        public void ABlockThatFitsOnlyAfterATurnKeepsTheGameGoing()
        {
            // Fills the board with zeros everywhere except two places: a vertical gap of two in
            // column 0, rows 0 and 1, and the corner (5, 5).
            var cells = new List<(int, int, int)>();
            for (int r = 0; r < 6; r++)
                for (int c = 0; c < 6; c++)
                    if (!(c == 0 && r < 2) && !(r == 5 && c == 5)) cells.Add((r, c, 0));
            Play(true, 0, cells.ToArray(), (0, new[] { 1 }), (1, new[] { 1, 1 }), (1, new[] { 1, 1 }));
            // The single 1 fills the corner. The two-cell blocks left fit only in the vertical gap
            // after a turn, so no game-over question appears.
            Place(0, 5, 5);
            Host.Wait(1.5f);
            Assert.False(CanvasGameoverAsk.instance);
            Assert.True(GameLogicController.instance.isEnableTouch);
        }

        [Fact]
        public void AHintShowsOnTurnableBlocksAfterWaiting()
        {
            Play(true, 0, new (int, int, int)[0], (1, new[] { 1, 2 }), (0, new[] { 1 }), (6, new[] { 1, 2, 3, 4 }));
            // No hint shows after 10 seconds; after 16 there is exactly one, sitting on slot 0.
            Host.Wait(10f);
            Assert.Null(Find("hint_rotate_object(Clone)"));
            Host.Wait(6f);
            var hints = Engine.Roots.SelectMany(Engine.Walk).Where(g => g.name == "hint_rotate_object(Clone)").ToList();
            Assert.Single(hints);
            Assert.Equal(Slot(0).transform.position, hints[0].transform.position);
        }

        [Fact]
        public void RotateModeKeepsItsOwnBestScoreAndLeaderboard()
        {
            var cells = new List<(int, int, int)>();
            for (int r = 0; r < 6; r++)
                for (int c = 0; c < 6; c++)
                    if (r + c > 0) cells.Add((r, c, 0));
            Play(true, 70, cells.ToArray(), (0, new[] { 1 }), (1, new[] { 1, 1 }), (1, new[] { 1, 1 }));
            Place(0, 0, 0);
            Host.Wait(1.5f);
            Assert.True(CanvasGameover.instance);
            // The score goes only to the rotate leaderboard and rotate best score; the normal best
            // stays 0.
            Assert.Equal("YOUR_ROTATE_MODE_LEADERBOARD_ID:70", GooglePlayGames.PlayGamesPlatform.reports.Single());
            Assert.Equal(70, ScoreManager.GetBestScoreRotate());
            Assert.Equal(0, ScoreManager.GetBestScoreNonRotate());
        }
    }
}
