/*
 * Names the four hood sides, numbered from zero starting with Left.
 */
namespace Brarania.BusinessLayerEntities
{
    public enum eSide
    {
        Left = 0,
        Top,
        Right,
        Bottom
    }
}
