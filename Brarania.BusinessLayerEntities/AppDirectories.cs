/*
 * Derives a temporary folder name by appending Temps directly to the application name.
 */
namespace Brarania.BusinessLayerEntities
{
    public static class AppDirectories
    {
        public const string tempFolder = AppConstants.ApplicationName + "Temps";
    }
}
