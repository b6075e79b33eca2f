/*
 * Names four kinds of place a position can be on.
 */
namespace Elnetec
{
    public enum PositionType
    {
        Offroad,
        Sidewalk,
        Road,
        Crossing,
    }
}
