/*
 * Fetches a product picture from the QPD product manager and stores it on the product's Image,
 * using its server ID and generated QPD parameters.
 */
using Brarania.BusinessLayerEntities;
using Welvidor.PluginService;

namespace Brarania.BusinessLayerLogic
{
    /// <summary>
    /// Utility class to get pictures
    /// </summary>
    public class ServiceUtils
    {
        
        public void GetPicture<T>(T product, bool showDimLines, bool GetAsMemoryStream = true) where T : QPDProduct
        {
            var qpdMan = new QpdProductManager(AppConstants.Manufacturer);

            // With GetAsMemoryStream false, nothing is fetched and Image keeps its previous value.
            if (GetAsMemoryStream)
            {
                product.Image = qpdMan.GetPictureAsMemoryStream(product.QpdServerID, AppDirectories.tempFolder,
                                product.GenerateQPDParams(), showDimLines);
            }
        }

        
    }
}
