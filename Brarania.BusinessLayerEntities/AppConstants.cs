/*
 * Holds the fixed manufacturer name and application name, which other types reuse as captions.
 */
namespace Brarania.BusinessLayerEntities
{
    public static class AppConstants
    {
        public const string Manufacturer = "Brarania";
        public const string ApplicationName = "MagiCAD plugin for Brarania";
    }
}
