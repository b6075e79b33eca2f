/*
 * Receives a tapped VehicleAgent through OnVehicleTapped.
 */
namespace Elnetec
{
    public interface IVehicleTappedListener
    {
        void OnVehicleTapped(VehicleAgent vehicleAgent);
    }
}
