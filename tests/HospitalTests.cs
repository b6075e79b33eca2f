/*
 * Tests the hospital minigame: a recorded run that must clean, plaster and feed and leave each
 * plaster on its wound, and a plaster dropped far from the wounds, which must return to its tray
 * and then place normally.
 */
using System.Linq;
using Elnetec.Example;
using Xunit;

namespace Elnetec.Tests
{
    public class HospitalTests : GameTest
    {
        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("hospital");
            Assert.Equal(2, Count("sound: hospital_cleaning"));
            Assert.Equal(2, Count("sound: hospital_plastering"));
            Assert.Equal(1, Count("sound: hospital_feeding"));
            // The finishing sound must be the second-to-last printed line, directly before the
            // last one.
            Assert.Equal("sound: hospital_finishing", Lines[Lines.Count - 2]);
            Assert.NotNull(Host.Find("Star(Clone)"));
            Assert.Equal("BottomWound", Host.Find("Plaster").transform.parent.name);
            Assert.Equal("TopWound", Host.Find("Plaster#2").transform.parent.name);
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void PlasterDroppedFarGoesBackToTheTray()
        {
            Play("hospital", "wait 2", "drag Pad BottomWound", "wait 3", "drag Plaster 900,600", "wait 1");
            Assert.Equal(1, Count("sound: hospital_plasteringdrop"));
            Assert.Equal(0, Count("sound: hospital_plastering"));
            // After the far drop, the object named Plaster#2 is the one found under
            // PlasterContainer.
            Assert.Equal("PlasterContainer", Host.Find("Plaster#2").transform.parent.name);
            Type("drag Plaster BottomWound", "wait 1");
            // The plaster sound counts only the drop that reached a wound, not the failed one.
            Assert.Equal(1, Count("sound: hospital_plastering"));
        }
    }
}
