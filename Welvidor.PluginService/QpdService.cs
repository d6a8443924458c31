/*
 * Moves QPD products between a QPD product server, AutoCAD and a MagiCAD project. Export fetches a
 * DXF for the product, inserts it as a block through IAutoCADUtils and stores the serialized
 * product in the block's XData. Import reads that XData back from the selected objects and
 * rebuilds position, normal and direction from the block. Both AutoCAD paths call InitializeMef
 * first, which requires autocadUtils to be populated and connected.
 */
using Welvidor;
using Welvidor.GlobalEntities;
using Welvidor.PluginService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Media3D;

namespace Welvidor.PluginService
{
    public class QpdService
    {
        static object locker = new object();
        IErrorHandler m_ErrorHandler;
        readonly string m_ManufacturerID;
        readonly string m_ApplicationName;
        readonly string m_ApplicationTempFolder;
        /// <summary>
        /// This is static, so the count is shared by every QpdService in the process. It numbers
        /// the AcDev names given to MagiCAD devices.
        /// </summary>
        static int m_HowManyDevicesHasBeenImported = 0;

        /// <summary>
        /// Filled through MEF composition, not through the constructor. InitializeMef checks that
        /// it is non-null before any AutoCAD call.
        /// </summary>
        [System.ComponentModel.Composition.Import(typeof(IAutoCADUtils))]
        public IAutoCADUtils autocadUtils;

        static log4net.ILog Log = log4net.LogManager.GetLogger(typeof(QpdService));

        public QpdService(IErrorHandler errorhandler, string pManufacturerID, string pApplicationName, string pAppTempFolder)
        {
            m_ManufacturerID = pManufacturerID;
            m_ApplicationName = pApplicationName;
            m_ErrorHandler = errorhandler;
            m_ApplicationTempFolder = pAppTempFolder;
        }

        /// <summary>
        /// Creates one T per input item, copying its ID and product code and setting QpdClassId to
        /// the text of partClassId's default value. QPD parameters come from a single shared
        /// QpdProductManager, fetched per item only when getQPDParams is true.
        /// </summary>
        public List<T> GetAllOfType<T, U>(List<U> QpdProducts, bool m_skipAccessories = false, bool getQPDParams = true)
            where T : IQpdProduct, new()
            where U : ProductItem
        {
            var ProductList = new List<T>();

            var ProdManager = new QpdProductManager(m_ManufacturerID);

            foreach (var item in QpdProducts)
            {
                var source = new T();
                source.QpdServerID = item.ID;
                source.ProductCode = item.ProductCode;
                source.QpdClassId = default(partClassId).ToString();
                if (getQPDParams)
                {
                    source.QpdParams = ProdManager.GetQpdParams(item.ID);
                }

                ProductList.Add(source);
            }
            return ProductList;

        }

        public void ExportQpdProductToAutocad<T, U>(T obj, ISerializer<U> Serializer) where T : IQpdProduct where U : class, T
        {
            try
            {

                var ProdManager = new QpdProductManager(m_ManufacturerID);

                // Failures here, such as no AutoCAD connection, are caught below and passed to the
                // error handler instead of reaching the caller.
                InitializeMef();

                string dxfFile = ProdManager.GetDxfFile(obj.QpdServerID, m_ApplicationTempFolder, obj.GenerateQPDParams());

                bool lockTaken = false;
                if (!lockTaken)
                {
                    try
                    {
                        autocadUtils.ActivateAutoCADWindow();

                        // The DXF path goes into an AutoLISP -INSERT call with backslashes turned
                        // into forward slashes, so C:\tmp\a.dxf becomes C:/tmp/a.dxf. The pause
                        // waits for the user to pick the insertion point, and both scale factors
                        // are 1.
                        autocadUtils.ExecuteAutoCADCommand("(command \"._-INSERT\" \"" + dxfFile.Replace("\\", "/") + "\" pause 1 1)(princ)\n");

                        //HACK: We are using block name as inserted object id -> Melko ok, mutta ei voi useatase son vaikka samalla nimellä
                        //      Blokin nimen querayksen pitäisi korvata se, että exporttaa suoraan lisätyn blokin
                        dynamic BlockObject = autocadUtils.GetBlockReferenceObject(Path.GetFileNameWithoutExtension(dxfFile));


                        // Obj cast to U is serialized and written into the block's XData under the
                        // application name, with the key ExpData that import reads.
                        var serialized = Serializer.Serialize(obj as U);

                        //HACK: There is bug on some REST-api calls. It seems to corrupt some calls to another REST-backend.
                        //      When setting XData for newly inserted block, it takes much time to return the value. This cancels the progress.
                        //      -> Using dynamic seems to fix the issue.
                        autocadUtils.SetXData(BlockObject, m_ApplicationName, "ExpData", serialized);
                    }
                    catch (Exception ex)
                    {
                        m_ErrorHandler.AddError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_ErrorHandler.AddError(ex);
            }
        }

        /// <summary>
        /// Unlike export, connection failures here propagate as exceptions. Selected objects
        /// without ExpData XData are skipped; the rest are deserialized and get their position,
        /// normal and direction from the block.
        /// </summary>
        public List<T> ImportQpdProductsFromAutocad<T>(ISerializer<T> Serializer, TaskScheduler backToMainThread) where T : IProductGeometry, IQpdProduct
        {
            var ReturnedProductList = new List<T>();
            InitializeMef();

            var selectionSetList = autocadUtils.GetSelectionSet();

            foreach (dynamic AcadObject in selectionSetList)
            {
                string data = autocadUtils.GetXData(AcadObject, m_ApplicationName, "ExpData");
                Log.InfoFormat("QpdService::ImportQpdProductsFromAutocad(): GetXData for object '{0}' = '{1}'", AcadObject.ObjectID, data);


                if (!string.IsNullOrEmpty(data))
                {
                    var product = Serializer.DeSerialize(data);

                    double[] location = AcadObject.InsertionPoint;
                    product.Position = new Point3D(location[0], location[1], location[2]);

                    double[] normal = AcadObject.Normal;
                    var vNormal = new Vector3D(normal[0], normal[1], normal[2]);
                    product.Normal = vNormal;
                    Vector3D axisOfRotation = vNormal;

                    //vecrot = normaali, rotvector 0->1->180
                    Vector3D from = new Vector3D(0, 1, 0);
                    Vector3D to = new Vector3D(0, 0, 1);
                    Vector3D rotationvector = new Vector3D(1, 0, 0);

                    // Follows the DXF arbitrary axis algorithm with its 1/64 threshold, giving the
                    // block's local X axis. A normal near world Z uses world Y cross normal; any
                    // other normal uses world Z cross normal. For a normal of (0,0,1), this gives
                    // (1,0,0).
                    if (Math.Abs(axisOfRotation.X) < 0.015625 && Math.Abs(axisOfRotation.Y) < 0.015625)
                    {
                        rotationvector = Vector3D.CrossProduct(from, axisOfRotation);
                    }
                    else
                    {
                        rotationvector = Vector3D.CrossProduct(to, axisOfRotation);
                    }

                    // Rotation is in radians, while AxisAngleRotation3D takes degrees. The local X
                    // axis is turned about the normal, so a normal of (0,0,1) with a rotation of
                    // π/2 gives the direction (0,1,0).
                    double angle = AcadObject.Rotation * 180 / Math.PI;
                    var rotation = new AxisAngleRotation3D(axisOfRotation, angle);
                    RotateTransform3D myRotateTransform = new RotateTransform3D(rotation);

                    Vector3D rotatedVector3D = myRotateTransform.Transform(rotationvector);
                    product.Direction = rotatedVector3D;


                    ReturnedProductList.Add(product);
                }

            }

            return ReturnedProductList;

        }

        /// <summary>
        /// Runs InitializeMef as a separate task and yields an empty string; its exceptions surface
        /// through the returned task.
        /// </summary>
        Task<string> InitializeMefAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                InitializeMef();
                return "";
            });
        }

        void InitializeMef()
        {
            AutocadConnectionCreator.InitializeAutoCAD(this);

            if (autocadUtils == null)
            {
                throw new Exception("Can't populate interfaces.");
            }

            if (!autocadUtils.ConnectToAutoCAD())
            {
                throw new Exception("Can't connect to AutoCAD.");
            }
        }

        /// <summary>
        /// The counter goes up before parsing, so a server ID that fails to split still uses up a
        /// number; the third call in a process names its device AcDev3. The device is added only
        /// when neither parsed ID is "ERROR".
        /// </summary>
        public void ExportQpdProductToMagicad<T>(T obj, string product_database) where T : IQpdProduct
        {
            m_HowManyDevicesHasBeenImported++;

            // we need familyid and productkey: transform serverid to those
            string ProductKey = "";
            string FamilyID = "";
            QPDUtils.GetProductKeyAndFamilyIDFromQpdServerID(obj.QpdServerID, out ProductKey, out FamilyID);

            if (FamilyID != "ERROR" && ProductKey != "ERROR")
            {
                MagiComProjectUtils.AddDeviceToMagiCADProject(product_database, obj.QpdClassId, "AcDev" + m_HowManyDevicesHasBeenImported.ToString(), FamilyID, ProductKey);
            }
        }
    }

    
}
