using System;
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
    public class LightService
	{
		/// <summary>
		/// Instance of QPD service
		/// </summary>
		public readonly QpdService QpdServiceImpl;

        public IErrorHandler m_ErrorHandler;

        public LightService(IErrorHandler errHandler)
        {
            m_ErrorHandler = errHandler;
            QpdServiceImpl = new QpdService(m_ErrorHandler, AppConstants.Manufacturer, AppConstants.ApplicationName,
                    AppDirectories.tempFolder);
        }
        
		/// <summary>
		/// Returns all lights as Light Complex objects from QPD
		/// </summary>
        public List<Light> GetAllLights()
        {
            return QpdServiceImpl.GetAllOfType<Light, ProductSize>(GetAllLightProductSizes(), m_skipAccessories: false);
        }

		/// <summary>
		/// Calls the qpd server for all available lights from QPD datbase. This method returns qpd classes
		/// </summary>
        public List<ProductSize> GetAllLightProductSizes()
        {
            var qpdMan = new QpdProductManager(AppConstants.Manufacturer);

            // The category filter requires Type ProductClass before casting to ProductCategory. Both
            // text matches are case-sensitive.
            var allLight = qpdMan.GetProductFamilies(e => e.Type == ItemType.ProductClass && (e as ProductCategory).Description.Contains("Luminaire"),
                e => e.ProductCode.Contains("Lamp"));

            var qPdProductSizes = new List<ProductSize>();
            foreach (var lightFamily in allLight)
            {   
                // Each size found becomes one Light in GetAllLights.
                qPdProductSizes.AddRange(qpdMan.GetProductSizes(lightFamily as ProductFamily));
            }

            return qPdProductSizes;
        }

        public void GetQAttribute(Light light)
        {
            var qpdMan = new QpdProductManager(AppConstants.Manufacturer);
            // The result of this call is discarded.
            qpdMan.GetQattribute(light.QpdServerID, light.ProductCode, "Dimensions");
        }
    }
}
