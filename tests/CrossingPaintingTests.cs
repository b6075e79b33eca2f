using System.Linq;
using Elnetec.Example;
using UnityEngine.StandIn;
using Xunit;

namespace Elnetec.Tests
{
    public class CrossingPaintingTests : GameTest
    {
        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            // The second tap comes while the splash grows and is ignored: four lines, four splashes.
            Play("crossingpainting", "wait 2", "tap PaintBottle", "tap PaintBottle", "wait 1",
                "tap PaintBottle", "wait 1", "tap PaintBottle", "wait 1", "tap PaintBottle", "wait 2");
            // Back and forth along each stripe (screen y 504 down to 264); the brush rides 50 pixels above the finger.
            foreach (var y in new[] { 454, 374, 294, 214 })
            {
                Type($"drag PaintBrush 724,{y} 300,{y} 724,{y} 300,{y}", "wait 1");
            }
            Type("wait 2");
            Assert.Equal(4, Count("sound: crossing_paint_splash"));
            Assert.Equal(1, Count("sound: crossing_brush_out"));
            Assert.All(Host.Find("CrossingPainting").GetComponent<CrossingPaintingManager>().Lines, l => Assert.Equal(1f, l.Progress));
            Assert.Equal(0, Engine.ExceptionCount);
            Assert.Equal("finished success=True", Lines.Last(l => l.StartsWith("finished") || l.StartsWith("closed")));
        }

        [Fact]
        public void CloseButtonReportsOnce()
        {
            Play("crossingpainting", "wait 2", "tap CloseButton", "tap CloseButton", "wait 1");
            Assert.Equal(new[] { "closed success=False" }, Lines.Where(l => l.StartsWith("closed") || l.StartsWith("finished")));
            Assert.Equal(1, Count("sound: IAP_button"));
        }
    }
}
