using System.Linq;
using Elnetec.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Elnetec.Tests
{
    public class WindowCleaningTests : GameTest
    {
        // Zigzag over the five rows of the 500x500 window (screen 262..762 x 134..634): the tool
        // follows 50 px above the finger and its contact points sit dy above the tool's centre,
        // so they run along each row's centre.
        static string Rows(int dy) => string.Join(" ", Enumerable.Range(0, 5)
            .SelectMany(r => r % 2 == 0 ? new[] { 300, 725 } : new[] { 725, 300 }, (r, x) => x + "," + (134 - dy + 100 * r)));

        static int Cells(Color color) => Object.FindObjectsOfType<Image>().Count(i => i.name == "WindowSegment(Clone)" && i.color == color);

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("windowcleaning");
            Assert.Equal(25, Cells(Color.red));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void RagCountsEachCellOnceAndFadesOnlyOverTheLastFour()
        {
            Play("windowcleaning", "wait 2", "drag Spray " + Rows(70) + " 300,464", "wait 2", "drag Rag 912,100 300,134 725,134 300,134", "wait 1");
            Assert.Equal(5, Cells(Color.blue));
            Assert.Equal(1f, Host.Find("WindowDirty").GetComponent<RawImage>().color.a);
            Assert.Null(Host.Find("Rake"));
        }
    }
}
