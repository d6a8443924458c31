/*
 * Splits devices into supply and extract air, the grouping ProductPackage uses.
 */
namespace Brarania.BusinessLayerEntities
{
    public enum eAirSide
    {
        Supply = 0,
        Extract
    }
}
