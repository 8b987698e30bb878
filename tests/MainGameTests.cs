/*
 * Drives the main, non-rotating game through scripted input and checks board, score and bonus
 * state after each drop. Play(false, score, cells, slots) sets up a game from a starting score, a
 * list of (row, column, value) cells to prefill, and three slots, each a shape number with the
 * values of its cells. Place(slot, row, column) drops a dealt block. The waits give the clear and
 * score steps time to finish before the asserts. Cell returns -1 for an empty cell, and expected
 * scores are built from TenxConst so they follow those constants.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MainGameTests : Game
    {
        /// <summary>
        /// An empty prefill list, for tests that start on a blank board.
        /// </summary>
        static readonly (int, int, int)[] Empty = new (int, int, int)[0];

        [Fact]
        public void NewGameDealsThreeBlocksAndPlacingOneFillsItsCells()
        {
            // With the first-open flag set, ButtonPlay goes straight to the game instead of the
            // first tutorial.
            PlayerPrefs.SetInt(CanvasHome.key_first_open, 1);
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            Assert.Equal("MainGameNewLogic", Engine.activeScene);
            // A fresh deal fills slots 0, 1 and 2 in that order.
            Assert.Equal(new[] { 0, 1, 2 }, BoardLogic.instance.CurrentBlocks.Select(b => b.GetComponent<BlockBehavior>().index));
            // The values are read before the drop, since the placed block no longer counts among
            // the current blocks afterwards.
            var values = Slot(1).GetComponentsInChildren<SingleBlock>().Select(s => s.value).ToList();
            Place(1, 0, 0);
            Host.Wait(0.5f);
            Assert.Equal(2, BoardLogic.instance.CurrentBlocks.Count);
            Assert.Equal(1, GameLogicController.instance.numOfMove);
            // Sums every non-empty cell of the 6 by 6 board; on a fresh board this equals the
            // dropped block's values only if every one of its cells landed.
            Assert.Equal(values.Sum(), Enumerable.Range(0, 6).SelectMany(r => Enumerable.Range(0, 6).Select(c => Cell(r, c))).Where(v => v >= 0).Sum());
        }

        [Fact]
        public void CountersShowTheSumsAndTurnRedWhilePreviewing()
        {
            // Row 0 starts at 3 + 2 = 5, and slot 0 holds a single 4.
            Play(false, 0, new[] { (0, 0, 3), (0, 1, 2) }, (0, new[] { 4 }), (0, new[] { 1 }), (0, new[] { 1 }));
            Assert.Equal("5", BoardLogic.instance.listRowCounter[0].textNumber.text);
            // Holding block 0 over cell (0, 2): the row shows 9 in red.
            var block = Slot(0).transform;
            // Pressing on the block picks it up, the second pointer position carries it over the
            // board, and the two frames let the preview update.
            Input.SetPointer(true, Camera.main.WorldToScreenPoint(block.position));
            Host.Frames(1);
            Input.SetPointer(true, Camera.main.WorldToScreenPoint(new Vector3(-0.5f, 2.5f)));
            Host.Frames(2);
            // The counter adds the preview value 4 to the placed 5, while the cell itself stays
            // empty until release.
            Assert.Equal(4, BoardLogic.instance.GetPreviewRowValue(0));
            Assert.Equal("9", BoardLogic.instance.listRowCounter[0].textNumber.text);
            Assert.NotEqual(Color.white, BoardLogic.instance.listRowCounter[0].textNumber.color);
            // Releasing drops the block into (0, 2), and the preview falls back to 0.
            Input.SetPointer(false, Camera.main.WorldToScreenPoint(new Vector3(-0.5f, 2.5f)));
            Host.Wait(0.3f);
            Assert.Equal(4, Cell(0, 2));
            Assert.Equal(0, BoardLogic.instance.GetPreviewRowValue(0));
        }

        [Fact]
        public void ALineOfTenClearsAndScoresItsCells()
        {
            // The 5 at (0, 2) makes row 0 3 + 2 + 5 = 10; (1, 5) is not on that line and stays.
            Play(false, 0, new[] { (0, 0, 3), (0, 1, 2), (1, 5, 6) }, (0, new[] { 5 }), (0, new[] { 4 }), (0, new[] { 1 }));
            Place(0, 0, 2);
            Host.Wait(2f);
            Assert.Equal(-1, Cell(0, 0));
            Assert.Equal(-1, Cell(0, 2));
            Assert.Equal(6, Cell(1, 5));
            // Three cleared cells with no bonus, and the score label reads 30.
            Assert.Equal(3 * TenxConst.scorePerCell, GameLogicController.instance.score);
            Assert.Equal("30", CanvasMainGame.instance.txtScore.text);
        }

        [Fact]
        public void ACrossingRowAndColumnScoreTheirSharedCellOnceWithAMultiLineBonus()
        {
            // The 5 at (0, 1) completes row 0 together with (0, 0) and column 1 together with (1,
            // 1); (3, 3) stays, so the board is not emptied.
            Play(false, 0, new[] { (0, 0, 5), (1, 1, 5), (3, 3, 6) }, (0, new[] { 5 }), (0, new[] { 6 }), (0, new[] { 6 }));
            Place(0, 0, 1);
            Host.Wait(2f);
            // Row 0 (5 + 5) and column 1 (5 + 5) clear: three cells and the bonus for two lines.
            Assert.Equal(3 * TenxConst.scorePerCell + TenxConst.bonusScore * 3, GameLogicController.instance.score);
            Assert.Equal(-1, Cell(0, 1));
            Assert.Equal("Multiple lines +30", NotificationBoardManager.instance.textMessage.text);
        }

        [Fact]
        public void ThreePlacementsBringANewDeal()
        {
            // Three single 1s go to row 5 at columns 0, 2 and 4, so the row reaches only 3 and
            // nothing clears.
            Play(false, 0, Empty, (0, new[] { 1 }), (0, new[] { 1 }), (0, new[] { 1 }));
            Place(0, 5, 0);
            Host.Wait(0.5f);
            Place(1, 5, 2);
            Host.Wait(0.5f);
            Place(2, 5, 4);
            Host.Wait(0.5f);
            // Once the third slot is used, a fresh set of three is dealt and touch is enabled
            // again.
            Assert.Equal(3, BoardLogic.instance.CurrentBlocks.Count);
            Assert.True(GameLogicController.instance.isEnableTouch);
        }

        [Fact]
        public void AClearThatBringsACrossingLineToTenMakesAComboStreakWithinTheDrop()
        {
            // Slot 0 is a single 2 dropped at (2, 0), so column 0 becomes 3 + 5 + 2 = 10, while
            // row 0 holds 3 + 4 + 6 = 13.
            Play(false, 0, new[] { (0, 0, 3), (0, 1, 4), (0, 2, 6), (1, 0, 5), (3, 3, 4), (5, 5, 1) }, (0, new[] { 2 }), (0, new[] { 6 }), (0, new[] { 5 }));
            Place(0, 2, 0);
            Host.Wait(4f);
            // Column 0 clears three cells; row 0, down from 13 to 10, then clears two: a streak of
            // two passes pays bonusScore * (1 + 2).
            Assert.Equal(5 * TenxConst.scorePerCell + TenxConst.bonusScore * 3, GameLogicController.instance.score);
            Assert.Equal("2 Combo streak +30", NotificationBoardManager.instance.textMessage.text);
            Host.Wait(3f);
            // The next drop starts a new streak: one line pays only its cells.
            Place(1, 3, 4);
            Host.Wait(3f);
            Assert.Equal(7 * TenxConst.scorePerCell + TenxConst.bonusScore * 3, GameLogicController.instance.score);
        }

        [Fact]
        public void AClearedBoardPaysTheBonusAndAHat()
        {
            // A 4 next to the lone 6 makes row 0 ten and leaves no filled cell, which brings the
            // clear-all bonus.
            Play(false, 0, new[] { (0, 0, 6) }, (0, new[] { 4 }), (0, new[] { 2 }), (0, new[] { 2 }));
            GameLogicController.instance.numOfMove = 5;
            int hats = MagicHatManager.instance.GetNumOfMagicHat();
            Place(0, 0, 1);
            Host.Wait(2.5f);
            // The score is two cells plus clearAll; the bonus canvas is shown and one hat is
            // added.
            Assert.Equal(2 * TenxConst.scorePerCell + TenxConst.clearAll, GameLogicController.instance.score);
            Assert.NotNull(CanvasBonus.FindObjectOfType<CanvasBonus>());
            Assert.Equal(hats + 1, MagicHatManager.instance.GetNumOfMagicHat());
            // Touch comes back once the bonus display is over.
            Host.Wait(6f);
            Assert.True(GameLogicController.instance.isEnableTouch);
        }

        [Fact]
        public void TwoLinesThatClearTheBoardPayTheMultiLineAndClearAllBonusesAndAHat()
        {
            // The 4 at (0, 1) completes row 0 with (0, 0) and column 1 with (1, 1): three cells,
            // all that were on the board, so both bonuses apply.
            Play(false, 0, new[] { (0, 0, 6), (1, 1, 6) }, (0, new[] { 4 }), (0, new[] { 2 }), (0, new[] { 2 }));
            GameLogicController.instance.numOfMove = 5;
            int hats = MagicHatManager.instance.GetNumOfMagicHat();
            Place(0, 0, 1);
            Host.Wait(4f);
            Assert.Equal(3 * TenxConst.scorePerCell + TenxConst.bonusScore * 3 + TenxConst.clearAll, GameLogicController.instance.score);
            Assert.NotNull(CanvasBonus.FindObjectOfType<CanvasBonus>());
            Assert.Equal(hats + 1, MagicHatManager.instance.GetNumOfMagicHat());
        }

        [Fact]
        public void ReachingAThousandPointsGivesAHat()
        {
            // Starting at 990 and clearing two cells of row 0 (6 + 4) takes the score to 1010.
            // Because (2, 2) stays, the hat comes from passing 1000, not from a clear-all.
            Play(false, 990, new[] { (0, 0, 6), (2, 2, 1) }, (0, new[] { 4 }), (0, new[] { 2 }), (0, new[] { 2 }));
            int hats = MagicHatManager.instance.GetNumOfMagicHat();
            Place(0, 0, 1);
            Host.Wait(1f);
            Assert.Equal(1010, GameLogicController.instance.score);
            Assert.NotNull(CanvasBonus.FindObjectOfType<CanvasBonus>());
            Assert.Equal(hats + 1, MagicHatManager.instance.GetNumOfMagicHat());
            Host.Wait(6f);
            Assert.True(GameLogicController.instance.isEnableTouch);
            // After the 1000-point effect the flag reads false.
            Assert.False(GameLogicController.instance.canCallEffect1000Score);
        }

        [Fact]
        public void ABlockDroppedOnTheHatBecomesOneCellThatCompletesALine()
        {
            // Slot 0 holds three 1s, and row 0 holds 3 + 4, so a single 3 would make ten.
            Play(false, 0, new[] { (0, 0, 3), (0, 1, 4) }, (3, new[] { 1, 1, 1 }), (0, new[] { 6 }), (0, new[] { 6 }));
            int hats = MagicHatManager.instance.GetNumOfMagicHat();
            var hat = CanvasMainGame.instance.buttonMagicHat.transform.position;
            var block = Slot(0).transform.position;
            // Dragging the block onto the hat button spends one hat and merges the block into a
            // single cell holding the sum of its values, 1 + 1 + 1 = 3.
            Host.Drag(block.x, block.y, hat.x, hat.y);
            Host.Wait(0.3f);
            Assert.Equal(hats - 1, MagicHatManager.instance.GetNumOfMagicHat());
            Assert.Equal((hats - 1).ToString(), CanvasMainGame.instance.txtMagicHatQuantity.text);
            var cells = Slot(0).GetComponentsInChildren<SingleBlock>();
            Assert.Single(cells);
            Assert.Equal(3, cells[0].value);
        }

        [Fact]
        public void TheHatButtonShowsTheHandOrOffersToBuyHats()
        {
            // With hats in stock the button shows a hand; with none it opens the buy dialog.
            Play(false, 0, Empty, (3, new[] { 1, 1, 1 }), (0, new[] { 6 }), (0, new[] { 6 }));
            Tap("ButtonMagicHat");
            Assert.NotNull(Find("Hand(Clone)"));
            MagicHatManager.instance.SetNumOfMagicHat(0);
            Tap("ButtonMagicHat");
            Host.Wait(0.5f);
            Assert.True(CanvasBuyMagichHat.instance);
            Tap("ButtonBuyMagicHat");
            // Tapping buy records exactly one purchase attempt for the product, and right after
            // the tap the hat count still reads 0.
            Assert.Equal("maketen.3magichats", UnityEngine.Purchasing.UnityPurchasing.attempts.Single());
            Assert.Equal(0, MagicHatManager.instance.GetNumOfMagicHat());
        }
    }
}
