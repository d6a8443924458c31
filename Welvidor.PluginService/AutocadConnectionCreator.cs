/*
 * Connects over COM to a running AutoCAD or MagiCAD, then uses an XML file in the installation
 * directory to pick an implementation assembly. The choice depends on the AutoCAD major version
 * and the value InstallationInfo.GetPEArchitecture returns. It loads that assembly and uses MEF to
 * fill the [Import] members of the caller's object. Both public initializers go through init,
 * which resolves the path with GetImplFilePath, builds the static container and composes the
 * object. The container is kept, so PopulateInterfaces can compose more objects later. COM,
 * missing-file and composition failures clear IsInitialized, set hasFatalErrorOccured and are
 * rethrown as CustomException.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using Welvidor.GlobalEntities;
using log4net;
using System.Linq;

namespace Welvidor.PluginService
{
    public class AutocadConnectionCreator
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AutocadConnectionCreator));

        /// <summary>
        /// Shared by all callers and replaced on each successful init; PopulateInterfaces reads it.
        /// </summary>
        private static CompositionContainer _container;

        public static bool IsInitialized { get; private set; }

        public static void InitializeMagiCom(object obj)
        {
            init(obj, false);
        }

        public static void InitializeAutoCAD(object obj)
        {
            init(obj, true);
        }

        private static void init(object obj, bool IsAutoCADObj)
        {
            string msg = "";
            hasFatalErrorOccured = false;
            // Set before the attempt and cleared only in the catch blocks, so it stays true after
            // success and also when _root comes back empty.
            IsInitialized = true;
            try
            {
                var _catalog = new AggregateCatalog();
               string _root = "";
                if (IsAutoCADObj)
                {
                     // A COMException from GetImplFilePath's AutoCAD lookup lands in the AutoCAD
                     // message below.
                     _root = GetImplFilePath( InstallationInfo.GetInstance().GetInstallationDirectory() + "\\AutoCAD.xml");
                }
                else
                {
                    // The returned object is discarded. The call only checks that a MagiCAD server
                    // is running, because GetActiveObject throws COMException when none is
                    // registered.
                    Marshal.GetActiveObject("MagiComSrv.MagiCAD");
                     // GetImplFilePath also asks COM for the running AutoCAD, so the MagiCAD path
                     // needs AutoCAD running too.
                     _root = GetImplFilePath(InstallationInfo.GetInstance().GetInstallationDirectory() + "\\MagiCom.xml");
                }

                if (!string.IsNullOrEmpty(_root))
                {
                    // GetImplFilePath throws FileNotFoundException when the XML lists no file for
                    // this version or bitness, and LoadFile when the listed file is missing. That
                    // exception is reported as an unsupported version.
                    _catalog.Catalogs.Add(new AssemblyCatalog(System.Reflection.Assembly.LoadFile(_root)));
                    // Each successful init builds a new container, replacing any earlier one.
                    _container = new CompositionContainer(_catalog);

                    // MagiCom passes itself here, which is how its ComIns field gets set.
                    PopulateInterfaces(obj);
                }
            }
            catch (COMException ex)
            {
                if (IsAutoCADObj)msg = "Program didn't find running AutoCAD on this computer.\n" +
                                       "Or AutoCAD is busy and can't handle export.\n" +
                                       "If you have started another version of AutoCAD version while\n"+
                                       "Brarania plugin is running you need to restart plugin.\n"+
                                       "Otherwise start AutoCAD before exporting.";
                else msg = "MagiCAD is not Running. Please start MagiCAD and open MagiCAD project.";
                 
                 hasFatalErrorOccured = true;
                 IsInitialized = false;
                Log.Error("AutoCAD/MagiCAD com threw an exception.",ex);
            }
            catch (FileNotFoundException ex)
            {
                msg = "The AutoCAD version you are using is not supported. Contact Welvidor.";
                hasFatalErrorOccured = true;
                IsInitialized = false;
                Log.Error("File was not found.",ex);
            }
            catch (CompositionException ex)
            {
                hasFatalErrorOccured = true;
                IsInitialized = false;
                Log.Error("MEF initialization did not work.",ex);
            }
            finally
            {
                // A finally block runs after the catch blocks, so the CustomException thrown here
                // replaces the caught exception. The original is kept only in the log.
                if (hasFatalErrorOccured)
                {
                    throw new CustomException(msg);
                }
            }
        }


        /// <summary>
        /// Public and static, and reset at the start of every init.
        /// </summary>
        public static bool hasFatalErrorOccured = false;


        public static void PopulateInterfaces(object obj)
        {
            // Without a successful load the container is null and composing does nothing.
            if (_container != null)
            {
                _container.ComposeParts(obj);
            }
        }

        /// <summary>
        /// Finds the implementation assembly path listed in the XML file for the running AutoCAD version.
        /// </summary>
        protected static string GetImplFilePath(string xmlFilePath)
        {
            object autocadObj = Marshal.GetActiveObject("AutoCAD.Application");

            if (autocadObj != null)
            {
                dynamic autocad_dyn = autocadObj;
                string AutoCADVersion = autocad_dyn.Version;

                string Version = ParseVersionStringToXmlNodeName(AutoCADVersion);

                // DTDs are ignored and no resolver is set, so references to outside resources in
                // the XML are not fetched.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                XDocument xDoc;
                using (var reader = XmlReader.Create(xmlFilePath, settings))
                {
                    xDoc = XDocument.Load(reader);
                }

                ushort bitsInMachine = InstallationInfo.GetInstance().GetPEArchitecture();

                // Example: an AutoCAD version "24.1" gives the node name R24. The query scans
                // every DllVersion under any R24 element and keeps those whose Bit equals the
                // architecture value, such as 64. It takes the first Filename, or null if nothing
                // matches.
                var importPartFromXml = (from r in xDoc.Descendants(Version).Descendants("DllVersion") where  (int)r.Element("Bit") == bitsInMachine
                                  select (string)r.Element("Filename")).FirstOrDefault();


                string installPath = InstallationInfo.GetInstance().GetInstallationDirectory();


                // When no entry matched, no file can be loaded, so the version is not supported.
                if (importPartFromXml == null)
                {
                    throw new FileNotFoundException("No implementation is listed for " + Version + " in " + xmlFilePath, xmlFilePath);
                }

                // Example: installation directory C:\App and Filename Impl.dll give
                // C:\App\Impl.dll.
                return installPath + "\\" + importPartFromXml;
            }

            // An empty result makes init skip loading and composition.
            return "";
        }

        /// <summary>
        /// "24.1" gives "R24". A string without a dot makes IndexOf return -1, Take then yields
        /// nothing, and the result is "R".
        /// </summary>
        private static string ParseVersionStringToXmlNodeName(string version)
        {
            //take the characters before the first dot
            string result = new string(version.Take(version.IndexOf('.')).ToArray());

            return "R" + result;
        }
    }
}
