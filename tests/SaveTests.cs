/*
 * Checks that a game left when the app pauses comes back after a restart: the board, the two
 * unused slots and the move count must all match.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveTests : Game
    {
        [Fact]
        public void AGameLeftInTheBackgroundComesBackAfterARestart()
        {
            PlayerPrefs.SetInt(CanvasHome.key_first_open, 1);
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            // Records slots 1 and 2 as name plus cell values, since slot 0 is the one placed next.
            var slots = BoardLogic.instance.CurrentBlocks.Skip(1).Select(b => b.name + string.Join(",", b.GetComponentsInChildren<SingleBlock>().Select(s => s.value))).ToList();
            Place(0, 0, 0);
            Host.Wait(1f);
            // Takes the board rows from the Host.Show text dump, as the lines indented by two
            // spaces that contain a bar.
            var board = Host.Show().Split('\n').Where(l => l.StartsWith("  ") && l.Contains("|")).ToList();
            Host.Execute("pause");
            Restart();
            Tap("ButtonPlay");
            Host.Wait(0.5f);
            Assert.Equal(board, Host.Show().Split('\n').Where(l => l.StartsWith("  ") && l.Contains("|")).ToList());
            Assert.Equal(slots, BoardLogic.instance.CurrentBlocks.Select(b => b.name + string.Join(",", b.GetComponentsInChildren<SingleBlock>().Select(s => s.value))).ToList());
            Assert.Equal(1, GameLogicController.instance.numOfMove);
        }
    }
}
