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
    public class DeviceService
    {
        /// <summary>
        /// Instance of QPD service
        /// </summary>
        public readonly QpdService QpdServiceImpl;



        public IErrorHandler m_ErrorHandler;


        public DeviceService(IErrorHandler errHandler)
        {
            m_ErrorHandler = errHandler;
            QpdServiceImpl = new QpdService(m_ErrorHandler, AppConstants.Manufacturer, AppConstants.ApplicationName,
                    AppDirectories.tempFolder);
        }

        /// <summary>
        /// Returns all devices in as IE Devices from QPD
        /// </summary>
        public List<DeviceInfo> GetAllDeviceFamilies(eAirSide airside)
        {
            var ret =  QpdServiceImpl.GetAllOfType<DeviceInfo, ProductItem>(
                 GetAllDeviceQpdFamilies(airside),
                 m_skipAccessories: false);

            // Airside is not supplied by the QPD data, so it is stamped onto every family from the
            // query argument.
            ret.ForEach(item => item.Airside = airside);

            return ret;
        }

        public List<DeviceInfo> GetAllDeviceSizesForFamily(DeviceInfo family)
        {
            var ret = QpdServiceImpl.GetAllOfType<DeviceInfo, ProductSize>(GetAllQpdProductSizes(family.QpdServerID), false);
            // Sizes inherit the airside of their family, so later code keeps the supply or
            // extract distinction.
            ret.ForEach(item => item.Airside = family.Airside);
            return ret;
        }

        /// <summary>
        /// Calls the qpd server for all available device families from QPD datbase. This method returns qpd classes
        /// </summary>
        private List<ProductItem> GetAllDeviceQpdFamilies(eAirSide airside)
        {
            var qpdMan = new QpdProductManager(AppConstants.Manufacturer);

            // Any airside other than Supply falls to the extract device class.
            partClassId neededPartClassID = 
                                        airside == eAirSide.Supply ? partClassId.pcdAirSupplyDevice : partClassId.pcdAirExctractDevice;
            var ret = qpdMan.GetProductFamilies(cat => cat.PartClassID ==
                                                       neededPartClassID);

            // Removes every family whose ID contains this literal text, compared exactly. The *
            // and + characters are plain characters here, not wildcards.
            ret = ret.Where(product => !product.ID.Contains("Exhaust spigot *+*-*")).ToList();

            return ret;
        }

        /// <summary>
        /// Get all balancing devices belonging in one family (from QpdProductSIZES). This method returns qpd classes
        /// </summary>
        public List<ProductSize> GetAllQpdProductSizes(string pFamilyId)
        {
            var qpdMan = new QpdProductManager(AppConstants.Manufacturer);
            return qpdMan.GetProductSizes(pFamilyId);
        }

        public void GetQAttribute(DeviceInfo device, string desc)
        {
            var qpdMan = new QpdProductManager(AppConstants.Manufacturer);
            qpdMan.GetQattribute(device.QpdServerID, device.ProductCode, desc);
        }
    }
}
