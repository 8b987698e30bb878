/*
 * Walks the tutorial scenes by tapping buttons and dragging shapes at fixed world positions, then
 * checks which scene each step leads to. Whether ButtonPlay or ButtonPlayRotate opens a tutorial
 * or the game depends on the first-open flags in PlayerPrefs. Shapes are dealt at x -2.2, 0 and
 * 2.2 on y -4.5. FlyingTexts gathers the active flying texts so a test can check the sum shown for
 * a completed line.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests : Game
    {
        static string[] FlyingTexts() => Engine.Roots.SelectMany(Engine.Walk)
            .Where(g => g.activeInHierarchy && g.name == "FlyingTextTutorial(Clone)").Select(g => g.GetComponent<TextMesh>().text.Trim()).ToArray();

        // The tutorials draw a dragged shape 1.5 above the pointer.
        static void DragShape(float x1, float y1, float x2, float y2) => Host.Drag(x1, y1, x2, y2 - 1.5f);

        [Fact]
        public void Tutorial1MakesAColumnOfTenThenLeadsToTutorial2()
        {
            Tap("ButtonPlay");
            Host.Wait(2f);
            Assert.Equal("Tutorial1", Engine.activeScene);
            // Before any drag, the second shape cannot be touched.
            Assert.False(SpawnManager.instance.Shape2.GetComponent<ShapeBehavior>().canTouchBlock);
            PlayTutorial1Rest();
            // The first nine flying texts spell out the line as 1 + 3 + 4 + 2 = 10.
            Assert.Equal(new[] { "1", "+", "3", "+", "4", "+", "2", "=", "10" }, FlyingTexts().Take(9));
            // The molds of cellsMold[2] after its first entry, read in reverse, hold 2, 4, 3 and
            // 1.
            Assert.Equal(new[] { 2, 4, 3, 1 }, Board.instance.cellsMold[2].Skip(1).Reverse().Select(m => m.value));
            Tap("Button_GotIt");
            Host.Wait(5f);
            Assert.Equal("Tutorial2", Engine.activeScene);
        }

        /// <summary>
        /// Drags the three shapes in turn from their spawn points onto x 0 at target heights 2.6,
        /// 0.63 and -0.37.
        /// </summary>
        static void PlayTutorial1Rest()
        {
            DragShape(-2.2f, -4.5f, 0, 2.6f);
            Host.Wait(1f);
            DragShape(0, -4.5f, 0, 0.63f);
            Host.Wait(1f);
            DragShape(2.2f, -4.5f, 0, -0.37f);
            Host.Wait(3f);
        }

        [Fact]
        public void Tutorial1SkipAndNextRouteByTheFirstOpenFlag()
        {
            // With no first-open flag, ButtonPlay opens Tutorial1, and Skip then sets the flag to
            // 1 and goes to the game.
            Tap("ButtonPlay");
            Host.Wait(1f);
            Tap("ButtonSkip");
            Host.Wait(0.5f);
            Assert.Equal("MainGameNewLogic", Engine.activeScene);
            Assert.Equal(1, PlayerPrefs.GetInt(CanvasHome.key_first_open));
            Tap("ButtonPause");
            Tap("ButtonHome");
            // From home, the tutorial button followed by Next leads to TutorialRotate.
            Tap("ButtonTutorial");
            Host.Wait(1f);
            Tap("ButtonNext");
            Host.Wait(0.5f);
            Assert.Equal("TutorialRotate", Engine.activeScene);
        }

        [Fact]
        public void AShapeDroppedOffTheBoardGoesBackWithTheHintHand()
        {
            Tap("ButtonPlay");
            Host.Wait(2f);
            // The target (3.5, -3) is off the board, so the shape goes back to its spawn point,
            // the hint hand appears and no mold takes a nonzero value.
            DragShape(-2.2f, -4.5f, 3.5f, -3f);
            Host.Wait(1f);
            Assert.Equal(new Vector3(-2.2f, -4.5f, 0), SpawnManager.instance.Shape1.transform.position);
            Assert.True(GameController.instance.hand);
            Assert.True(Board.instance.cellsMold.SelectMany(c => c).All(m => !m.IsFilledByCell || m.value == 0));
        }

        [Fact]
        public void Tutorial2ShrinksAShapeWithTheHatToMakeARowOfTen()
        {
            // With the flag at 0, two Nexts from the tutorial screen reach Tutorial2.
            PlayerPrefs.SetInt(CanvasHome.key_first_open, 0);
            Tap("ButtonTutorial");
            Host.Wait(1f);
            Tap("ButtonNext");
            Host.Wait(0.5f);
            Tap("ButtonNext");
            Host.Wait(2f);
            Assert.Equal("Tutorial2", Engine.activeScene);
            var hat = CanvasTutorial2.instance.buttonMagicHat.transform.position;
            // Dropping the shape on the hat shrinks it to one cell and the tutorial's hat counter
            // shows 0. That cell then brings row 1 to 10, and Got it returns home.
            DragShape(-2.2f, -4.5f, hat.x, hat.y);
            Host.Wait(2f);
            Assert.Single(SpawnManager.instance.Shape1.cells);
            Assert.Equal("0", CanvasTutorial2.instance.textNumOfTutorial.text);
            DragShape(-2.2f, -4.5f, 2, 0.5f);
            Host.Wait(3f);
            Assert.Equal(10, Board.instance.GetPlacedRowValue(1));
            Tap("Button_GotIt");
            Host.Wait(5f);
            Assert.Equal("Home", Engine.activeScene);
        }

        [Fact]
        public void Tutorial3ReturnsToTheGameThatOpenedIt()
        {
            // With the rotate flag set, ButtonPlayRotate opens the game. With no hats, the hat
            // button's dialog leads by its tutorial button to Tutorial3, which is marked as called
            // from the game, and OK goes back to the rotate game.
            PlayerPrefs.SetInt(CanvasHome.key_first_open_rotate, 1);
            Tap("ButtonPlayRotate");
            Host.Wait(0.5f);
            MagicHatManager.instance.SetNumOfMagicHat(0);
            Tap("ButtonMagicHat");
            Host.Wait(0.5f);
            Tap("ButtonTutorial");
            Host.Wait(1f);
            Assert.Equal("Tutorial3", Engine.activeScene);
            Assert.True(CanvasTutorial2.instance.isCallFromMainGame);
            Tap("buttonOk2");
            Host.Wait(0.5f);
            Assert.Equal("MainGameRotateNewLogic", Engine.activeScene);
        }

        [Fact]
        public void TheRotateTutorialTurnsAShapeToCompleteARowAndAColumn()
        {
            Tap("ButtonPlayRotate");
            Host.Wait(3f);
            Assert.Equal("TutorialRotate1", Engine.activeScene);
            // The hand stays still before the tap. After the shape at (0, -4.5) is pressed, its
            // first cell lies left of its second.
            var hand = GameController.instance.hand.transform;
            var before = hand.position;
            Host.Wait(0.5f);
            Assert.Equal(before, hand.position);
            Host.Press(0, -4.5f);
            Host.Wait(1f);
            var cells = SpawnManager.instance.Shape2.cells;
            Assert.True(cells[0].transform.position.x < cells[1].transform.position.x);
            // After the turn the hand shows the drag instead of the tap.
            before = GameController.instance.hand.transform.position;
            Host.Wait(1.5f);
            Assert.NotEqual(before, GameController.instance.hand.transform.position);
            // The turned shape dropped near (-0.5, 0) brings both row 1 and column 2 to ten, and
            // Got it then opens the rotate game.
            DragShape(0, -4.5f, -0.5f, 0);
            Host.Wait(3f);
            Assert.Equal(10, Board.instance.GetPlacedRowValue(1));
            Assert.Equal(10, Board.instance.GetPlacedColumnValue(2));
            Tap("Button_GotIt");
            Host.Wait(5f);
            Assert.Equal("MainGameRotateNewLogic", Engine.activeScene);
        }
    }
}
