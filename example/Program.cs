/*
 * Runs a console walk through the catalogue: it prints every hood and light size with its
 * parameter set, then the first hood's materials, then saves that hood's picture. Both services
 * share one ErrorHandler.
 */
using System;
using System.IO;
using Brarania.BusinessLayerEntities;
using Brarania.BusinessLayerLogic;
using Welvidor.PluginService;

namespace Example
{
    /// <summary>
    /// Does the program's part: lists Brarania's hoods and lights from the catalogue beside it,
    /// with their parameter sets and the hood materials, and writes the first hood's picture.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var errorHandler = new ErrorHandler();
            var hoodService = new HoodService(errorHandler);
            var lightService = new LightService(errorHandler);
            var qpdMan = new QpdProductManager(AppConstants.Manufacturer);

            var hoods = hoodService.GetAllHoodProductSizes();
            foreach (var hood in hoods)
            {
                Console.WriteLine("Hood {0} ({1}): {2}", hood.ID, hood.ProductCode, qpdMan.GetQpdParams(hood.ID));
            }

            foreach (var light in lightService.GetAllLightProductSizes())
            {
                Console.WriteLine("Light {0} ({1}): {2}", light.ID, light.ProductCode, qpdMan.GetQpdParams(light.ID));
            }

            // Stops here because hoods[0] is needed by every step below.
            if (hoods.Count == 0)
            {
                Console.WriteLine("No hoods in the catalogue.");
                return;
            }

            foreach (var material in hoodService.GetAllMaterials(hoods[0].ProductCode))
            {
                Console.WriteLine("Material {0}: {1}", material.ID, material.MaterialUIstring);
            }

            // The parameter set is fetched again for the same id and passed in, with dimension
            // lines shown.
            MemoryStream picture = qpdMan.GetPictureAsMemoryStream(hoods[0].ID, AppDirectories.tempFolder, qpdMan.GetQpdParams(hoods[0].ID), true);
            // The folder under the temp path must already exist, because File.WriteAllBytes
            // creates the file but not the folder.
            string picturePath = Path.Combine(Path.GetTempPath(), AppDirectories.tempFolder, "hood.png");
            // ToArray copies the whole stream whatever its position.
            File.WriteAllBytes(picturePath, picture.ToArray());
            Console.WriteLine("Picture: {0}", picturePath);
        }
    }
}
