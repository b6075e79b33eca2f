using System.Collections.Generic;
using System.Linq;
using Elnetec.Example;
using Xunit;

namespace Elnetec.Tests
{
    public class SchoolTests : GameTest
    {
        // Edge to edge along the middle of each of the 8 segment rows of the 320-pixel drawing.
        const string Zigzag = "drag 356,244 668,244 668,284 356,284 356,324 668,324 668,364 356,364"
            + " 356,404 668,404 668,444 356,444 356,484 668,484 668,524 356,524";

        [Fact]
        public void TracingEveryDrawingFinishesWithSuccess()
        {
            Play("school", "wait 2");
            var made = new List<int>();
            for (var i = 0; i < 3; i++)
            {
                var segments = Host.Find("Segments").transform;
                made.Add(segments.childCount);
                Type(Zigzag, "wait 0.1");
                Assert.True(segments.childCount < 0.1f * made[i]);
                Type("wait 5");
            }
            Type("wait 4");
            // Segments only where the sun, kite and frame alpha textures are opaque, of an 8x8 grid.
            Assert.Equal(new[] { 40, 44, 48 }, made.OrderBy(n => n));
            Assert.Equal(3, Count("sound: school_finished"));
            AssertFinishedWithSuccess();
        }
    }
}
