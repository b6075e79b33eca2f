/*
 * Tests the crossing painting minigame: a recorded run that must paint every line fully, and a
 * close button tapped twice that must report only once.
 */
using System.Linq;
using Elnetec.Example;
using Xunit;

namespace Elnetec.Tests
{
    public class CrossingPaintingTests : GameTest
    {
        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            // The second tap comes while the splash grows and is ignored: four lines, four splashes.
            PlayExample("crossingpainting");
            Assert.Equal(4, Count("sound: crossing_paint_splash"));
            Assert.Equal(1, Count("sound: crossing_brush_out"));
            // Each line's Progress must be exactly 1, not just close to it.
            Assert.All(Host.Find("CrossingPainting").GetComponent<CrossingPaintingManager>().Lines, l => Assert.Equal(1f, l.Progress));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void CloseButtonReportsOnce()
        {
            Play("crossingpainting", "wait 2", "tap CloseButton", "tap CloseButton", "wait 1");
            // Only one closed line and no finished line: the second tap adds nothing.
            Assert.Equal(new[] { "closed success=False" }, Lines.Where(l => l.StartsWith("closed") || l.StartsWith("finished")));
            Assert.Equal(1, Count("sound: IAP_button"));
        }
    }
}
