using System.Collections.Generic;
using System.Linq;
using Welvidor.GlobalEntities;
using Welvidor.PluginService;
using Brarania.BusinessLayerEntities;



namespace Brarania.BusinessLayerLogic
{
    /// <summary>
    /// Service class for internal use only
    /// Service is an abstraction layer of QPD communication implementation
    /// </summary>
    public class HoodService
    {
        /// <summary>
        /// Instance of QPD service
        /// </summary>
        public readonly QpdService QpdServiceImpl;

        public IErrorHandler m_ErrorHandler;

        public HoodService(IErrorHandler errHandler)
        {
            m_ErrorHandler = errHandler;
            QpdServiceImpl = new QpdService(m_ErrorHandler, AppConstants.Manufacturer, AppConstants.ApplicationName,
                    AppDirectories.tempFolder);
            
        }

        /// <summary>
        /// Returns all hoods as Hood Complex objects from QPD
        /// </summary>
        public List<Hood> GetAllHoods()
        {
            // Each size becomes one Hood, so a family contributes as many hoods as it has sizes.
            return QpdServiceImpl.GetAllOfType<Hood, ProductSize>(GetAllHoodProductSizes(), m_skipAccessories: false);
        }

        /// <summary>
        /// Calls the qpd server for all available hoods from QPD datbase. This method returns qpd classes
        /// </summary>
        public List<ProductSize> GetAllHoodProductSizes()
        {
            var qpdMan = new QpdProductManager(AppConstants.Manufacturer);
            // Families need both part class pcdOtherPart and a product code containing "HOOD". The
            // match is case-sensitive.
            var allHoods = qpdMan.GetProductFamilies(citem => citem.PartClassID == partClassId.pcdOtherPart,
                fitem => fitem.ProductCode.Contains("HOOD"));
            var qPdProductSizes = new List<ProductSize>();
            foreach (var hoodFamily in allHoods)
            {
                
                
                // If a family is not a ProductFamily, the "as" cast passes null here.
                qPdProductSizes.AddRange(qpdMan.GetProductSizes(hoodFamily as ProductFamily));
            }
            return qPdProductSizes;
        }

        /// <summary>
        /// Returns the materials available for a hood
        /// </summary>
        public List<Material> GetAllMaterials(string hoodPCode)
        {
            // Null or empty product codes get an empty list. Any other code gets the same fixed
            // two materials, whatever the hood.
            if (string.IsNullOrEmpty(hoodPCode))
            {
                return new List<Material>();
            }

            var materials = new List<Material>
            {
                new Material { ID = 1, MaterialUIstring = "rust proof steel" },
                new Material { ID = 2, MaterialUIstring = "glass" }
            };
            return materials;
        }
    }
}
