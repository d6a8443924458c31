/*
 * Units that lengths and air flows accept; each has one member.
 */
namespace Welvidor.IRTParams
{
    public enum LengthUnits
    {
        mm = 0
    }

    public enum AirFlowUnits
    {
        l_s = 0
    }
}
