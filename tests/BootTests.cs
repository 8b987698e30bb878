using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BootTests : Game
    {
        [Fact]
        public void BootReachesHomeWithItsScreenSetUp()
        {
            Assert.Equal("Home", Engine.activeScene);
            Assert.True(CanvasHome.instance);
            // CanvasHome.Start ran: no best score yet, the gift is ready.
            Assert.False(CanvasHome.instance.bestScore.enabled);
            Assert.Equal(CanvasHome.instance.sprActive, CanvasHome.instance.btnGift.image.sprite);
            // The managers of the boot scene are kept.
            Assert.True(AudioManager.instance && AdsManager.instance && Purchaser.instance && LocalizationManager.instance.GetIsReady());
        }
    }
}
