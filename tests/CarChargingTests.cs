/*
 * Tests the car charging minigame: a recorded run counted by its sounds, and a charger dropped
 * away from the car, after which a turbine tap must play nothing and no lamp may light.
 */
using System.Linq;
using Xunit;

namespace Elnetec.Tests
{
    public class CarChargingTests : GameTest
    {
        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("carcharging");
            Assert.Equal(1, Count("sound: car_charging_connecting"));
            Assert.Equal(3, Count("sound: car_charging_big_lamp"));
            Assert.Equal(6, Count("sound: car_charging_green_lamp"));
            Assert.Equal(1, Count("sound: car_charging_car_move_out"));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void ChargerDroppedAwayGoesBackAndTurbineTapsAreIgnored()
        {
            // At 3.5 s the charger is dragged to 300,500, away from the car, so the put-back sound
            // plays and no connection is made before the turbine is tapped.
            Play("carcharging", "wait 3.5", "drag ChargerHead 300,500", "tap WindTurbine", "wait 4");
            Assert.Equal(1, Count("sound: car_charging_put_back_charger"));
            Assert.Equal(0, Count("sound: car_charging_connecting"));
            Assert.Equal(0, Count("sound: car_charging_wind_turbine_tap"));
            Assert.Equal(0, Count("sound: car_charging_big_lamp"));
        }
    }
}
