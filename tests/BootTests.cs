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
            // CanvasHome.Start ran: no best score yet, the gift is ready without a video.
            Assert.False(CanvasHome.instance.bestScore.enabled);
            Assert.False(CanvasHome.instance.panelVideo.activeSelf);
            // The managers of the boot scene are kept.
            Assert.True(AudioManager.instance && AdsManager.instance && Purchaser.instance && LocalizationManager.instance.GetIsReady());
        }
    }
}
