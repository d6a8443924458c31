/*
 * Light mounting choices, with -1 marking that none is selected yet.
 */
namespace Brarania.BusinessLayerEntities
{
    public enum eMountType
    {
        NotSelected = -1,
        Pendant = 1,
        Recessed = 2
    }
}
