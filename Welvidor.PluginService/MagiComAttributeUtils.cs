using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Text;
using System.ComponentModel;

namespace Welvidor.PluginService
{
    public static class MagiComAttributeUtils
    {
        public static bool IsPartOfType(string PartHandle, int PartTypeID)
        {
            return GetPartAttribute<int>(PartHandle, "/Part/Type/ID") == PartTypeID;
        }

        public static bool IsPartOfType(string PartHandle, string PartTypeDefine)
        {
            return GetPartAttribute<string>(PartHandle, "/Part/Type/Define") == PartTypeDefine;
        }

        /// <summary>
        /// Gets a value from MagiCAD attribute tree. Attribute value is converted to given value type.
        /// </summary>
        /// <param name="_handle">Handle of the part. Leave empty for root. E.g. "," </param>
        /// <param name="_name">Name of the attribute</param>        
        public static T GetPartAttribute<T>(string _handle, string _name)
        {
            // default(T) as the fallback only matters when no converter exists. For reference
            // types it is null, which leads to the throw.
            return GetPartAttribute<T>(_handle, _name, default(T));
        }

        /// <summary>
        /// Gets a value from MagiCAD attribute tree. Attribute value is converted to given value type.
        /// </summary>
        /// <param name="_handle">Handle of the part. Leave empty for root. E.g. "," </param>
        /// <param name="_name">Name of the attribute</param>
        /// <param name="_default_value">Default value to return if Converter for given value type not found. </param>
        public static T GetPartAttribute<T>(string _handle, string _name, T _default_value)
        {            
            string attrvalue = MagiCom.GetInstance().GetPartAtt(_handle, _name);            
            // TypeDescriptor returns a converter for nearly every type, so the default-value
            // branch is rarely reached. A failed conversion throws from ConvertFromString rather
            // than falling back. Numbers are read in the invariant culture, whatever the user's locale.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            if (converter != null)
            {
                return (T)converter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, attrvalue);
            }
            else if (_default_value != null)
            {
                return _default_value;
            } 
            else 
            {
                throw new ArgumentException("Can not convert attribute from string. Generic paramter of type " +
                                            typeof(T).ToString() + " do not have a converter.");
            }
        }

        public static void SetPartAtt<T>(string _handle, string _name, T _value)
        {
            // Points and vectors are sent as three numeric components. All other values are sent
            // as their ToString text.
            if (_value is Point3D)
            {
                var point = (Point3D)(object)_value;
                MagiCom.GetInstance().SetPartAttPoint(_handle, _name, point.X, point.Y, point.Z);
            }
            else if (_value is Vector3D)
            {
                var vector = (Vector3D)(object)_value;
                MagiCom.GetInstance().SetPartAttPoint(_handle, _name, vector.X, vector.Y, vector.Z);
            }
            else
            {
                MagiCom.GetInstance().SetPartAtt(_handle, _name, _value.ToString());
            }
        }
        
        /// <summary>
        /// The data is sent as uppercase hex in chunks of up to 8192 bytes, each written at its
        /// byte offset. For example, 20000 bytes go in chunks at offsets 0, 8192 and 16384.
        /// </summary>
        public static void BinVariableSetData(int ivar, Stream data_stream)
        {
            // The size is set from Length before any data is read, so the stream must be seekable
            // and hold under 2 GB.
            MagiCom.GetInstance().SetBinVariableSize(ivar, (int)data_stream.Length );
            StringBuilder hex = new StringBuilder();
            byte[] buffer = new byte[8192];
            int bytes_left = (int)data_stream.Length;
            int start_index = 0;            
            while (bytes_left > 0)
            {                
                int read = data_stream.Read(buffer, 0, 8192);
                // A stream that ends early stops the loop and leaves the rest of the declared size
                // unwritten.
                if (read <= 0)
                    break;                
                hex.Clear();
                for (int i = 0; i < read; i++)
                {
                    hex.Append(string.Format("{0:X2}", buffer[i]));
                }                
                MagiCom.GetInstance().SetBinVariableData(ivar, start_index, hex.ToString() );
                start_index += read;
                bytes_left -= read;
            }
        }

        public static void BinVariableSetData(int ivar, string filename)
        {
            var file = System.IO.File.OpenRead(filename);
            try
            {
                BinVariableSetData(ivar, file);
            }
            finally
            {
                file.Close();
            }
        }

        public static void BinVariableFree( int ivar )
        {
            MagiCom.GetInstance().FreeBinVariable( ivar );
        }

        #region Package
        public static string GetMainPartAtt(string PartHandle)
        {
            return GetPartAttribute<string>(PartHandle, "/part/package/mainpart", "");
        }

        public static SortedSet<string> GetPackageList(string mainPartHandle)
        {
            List<string> resultList = new List<string>();
            // The handle list is space separated. An empty attribute yields one empty string,
            // which ends up in the set.
            resultList.AddRange(GetPartAttribute<string>(mainPartHandle, "/Part/Package/PartList", "").Split(new char[] { ' ' }).ToList());

            SortedSet<string> packageHandleSet = new SortedSet<string>();
            resultList.ForEach(i =>
                {
                    packageHandleSet.Add(i);
                });
            return packageHandleSet;
        }

        /// <summary>
        /// Sets the package part list to the main part
        /// </summary>
        /// <param name="mainPartHandle">Main model handle</param>
        /// <param name="packageHandleSet">Package part handles</param>        
        public static void SetPackageList(string mainPartHandle, SortedSet<string> packageHandleSet)
        {
            SetPartAtt<string>(mainPartHandle, "/Part/Package/PartList", GetPartListString(packageHandleSet));
        }

        /// <summary>
        /// Empty entries add nothing, but a separator is still added once text exists. For example,
        /// {"", "A", "B"} gives "A B".
        /// </summary>
        public static string GetPartListString(SortedSet<string> partListSet)
        {
            string resultString = "";
            if (partListSet.Count > 0)
            {
                foreach (string part in partListSet)
                {
                    if (resultString != string.Empty)
                        resultString += " ";

                    if (part.Length > 0)
                        resultString += part;
                }
            }
            return resultString;
        }
        #endregion

        public static T GetFloorPosition<T>()
        {
            // An empty handle addresses the drawing root.
            return GetPartAttribute<T>("", "/dwg/floor/position/wcs");
        }
    }
}
