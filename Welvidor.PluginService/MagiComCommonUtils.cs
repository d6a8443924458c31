/*
 * Helpers over the MagiCom COM interface: version and load checks, handle validation, a fixed
 * mapping from QPD class names to part type defines, project system listing, and point and vector
 * formatting. Each call goes through MagiCom.GetInstance, which checks the existing connection
 * with GetVersion and reconnects when that fails or returns 0. Attribute reads go through
 * MagiComAttributeUtils.GetPartAttribute with an empty handle, which addresses the drawing root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media.Media3D;
using Welvidor.GlobalEntities;

namespace Welvidor.PluginService
{
    public static class MagiComCommonUtils
    {
        public static int GetVersion()
        {
            return MagiCom.GetInstance().GetVersion();
        }

        /// <summary>
        /// The checks run in order: loaded, then minimum version, then an open project. A
        /// _VersionNumber of 0 or less skips the version check. Example: a required 5 and a
        /// reported 4 return false.
        /// </summary>
        public static bool IsMagiCADLoaded(int _VersionNumber = 0)
        {
            if (!MagiCom.GetInstance().IsLoaded())
            {
                return false;
            }

            if (_VersionNumber > 0 && MagiCom.GetInstance().GetVersion() < _VersionNumber)
            {
                return false;
            }

            try
            {
                // An empty project file name means no MagiCAD project is open. Any failure while
                // reading it becomes a CustomException instead of returning false.
                if (String.IsNullOrEmpty(MagiComAttributeUtils.GetPartAttribute<string>("", "/dwg/epjfilename", ""))) 
                {
                    return false;
                }
            }
            catch (Exception)
            {
                throw new CustomException("Failed read MagiCAD project. Please make sure that MagiCAD drawing is the active window in AutoCAD");
            }

            return true;
        }

        /// <summary>
        /// Tells whether the AutoCAD (or IntelliCAD etc.) handle is valid or not in MagiCAD sense - zero handle is not valid
        /// </summary>
        /// <param name="PartHandle"></param>
        public static bool IsRealAcadHandle(string PartHandle)
        {
            // Null, empty, whitespace-only and "0" all count as invalid.
            return !((String.IsNullOrWhiteSpace(PartHandle)) || (PartHandle == "0"));
        }

        public static String GetTypeDefineByQPDClassName(String qpd_class_name)
        {
            // Only these seven class names are mapped; any other name throws ArgumentException.
            switch (qpd_class_name)
            {
                case "hZoneValveType":
                    return "EWAPART_ZONEVALVE";
                case "hStopValveType":
                    return "EWAPART_STOPVALVE";
                case "dSupplyType":
                    return "EWAPART_SUPPLY";
                case "dExtractType":
                    return "EWAPART_EXTRACT";
                case "dOutdoorType":
                    return "EWAPART_OUTDOOR";
                case "dExhaustType":
                    return "EWAPART_EXHAUST";
                case "dSilencerType":
                    return "EWAPART_SILENCER";
                default:
                    throw new ArgumentException("GetTypeDefineByQPDClassName: Unhandled qpd class " + qpd_class_name);
            }
        }

        public static List<MagiCADSystem> GetSystems(string SystemName)
        {
            // The attribute path asks MagiCAD for a count. A returned -1 is treated as an unknown
            // system name.
            int Count = MagiComAttributeUtils.GetPartAttribute<int>("", "Count(/Project/" + SystemName + "/System)", -1);
            if (Count == -1)
                throw new ArgumentException("Wrong system name \"" + SystemName + "\"");

            List<MagiCADSystem> systems = new List<MagiCADSystem>();
            // The indexes run from 0, so a count of 2 reads System[0] and System[1].
            for (int i = 0; i < Count; i++)
            {
                systems.Add(new MagiCADSystem(
                    MagiComAttributeUtils.GetPartAttribute<string>("", "/Project/" + SystemName + "/System[" + i + "]/ID"),
                    MagiComAttributeUtils.GetPartAttribute<string>("", "/Project/" + SystemName + "/System[" + i + "]/Name"),
                    (MagiDefines.EWA_SystemType)MagiComAttributeUtils.GetPartAttribute<Int32>("", "/Project/" + SystemName + "/System[" + i + "]/Type/ID"),
                    MagiComAttributeUtils.GetPartAttribute<string>("", "/Project/" + SystemName + "/System[" + i + "]/UserCode")));
            }

            return systems;
        }

        public static List<MagiCADSystem> GetMagiCADSystems(string systemName, Func<MagiCADSystem, bool> predicate)
        {
            // Fetches all systems first and then filters them locally with the predicate.
            return GetSystems(systemName).Where(predicate).ToList();
        }

        /// <summary>
        /// Example: Point3D(1.5, -2, 0) gives "1.5 -2 0". Invariant culture keeps the decimal point
        /// whatever the user's locale. Any IFormattable other than Point3D or Vector3D gives an
        /// empty string.
        /// </summary>
        public static string POrVTostring<T>(T pointOrVector) where T: IFormattable 
        {
            string resultString = "";

            if (pointOrVector is Point3D) 
            {
                Point3D point = (Point3D)(object)pointOrVector;

                resultString = point.X.ToString(CultureInfo.InvariantCulture);
                resultString += " ";
                resultString += point.Y.ToString(CultureInfo.InvariantCulture);
                resultString += " ";
                resultString += point.Z.ToString(CultureInfo.InvariantCulture);
            }
            else if (pointOrVector is Vector3D)
            {
                Vector3D vector = (Vector3D)(object)pointOrVector;
                
                resultString = vector.X.ToString(CultureInfo.InvariantCulture);
                resultString += " ";
                resultString += vector.Y.ToString(CultureInfo.InvariantCulture);
                resultString += " ";
                resultString += vector.Z.ToString(CultureInfo.InvariantCulture);
            }

            return resultString;
        }
    }
}
