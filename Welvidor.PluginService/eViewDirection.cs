/*
 * Five view directions; Top is zero, so it is the default value.
 */
namespace Welvidor.PluginService
{
    public enum eViewDirection
    {
        Top,
        Front,
        Right,
        Left,
        TopLeft
    }
}
