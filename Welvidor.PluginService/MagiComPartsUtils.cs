/*
 * Creates MagiCAD parts by writing a CreatePart XML request and passing it to MagiCom.CreatePart,
 * and returns that call's string result unchanged. Positions, directions and normals go in as
 * space-separated invariant-culture text from POrVTostring. SetGeometryForCustomObject attaches
 * binary geometry to a part. MagiComAttributeUtils hex-encodes the stream into binary variable 1
 * in chunks of up to 8192 bytes, the part is pointed at that variable, and then the variable is
 * freed.
 */
using System;
using System.Text;
using System.Windows.Media.Media3D;
using System.Xml;
using System.Globalization;
using System.IO;

namespace Welvidor.PluginService
{
    public static class MagiComPartsUtils
    {
        public static string CreateAirTerminalDevice(
            string QPDClassName, string UserCode, string ProductFamilyKey, string ProductKey,
            string PartTypeDefine, string SystemID,
            Point3D Pos, Vector3D Dir, Vector3D Nor,
            double AirFlow_l_s, int GrilleAngle_deg, int CollarLength_mm )
        {
            StringBuilder strb = new StringBuilder();
            // The writer buffers into strb, which holds the full text only after the Flush at the
            // end.
            XmlWriter xml = XmlWriter.Create(strb);
            xml.WriteStartElement("CreatePart");

            xml.WriteStartElement("QPDClass");
            xml.WriteElementString("Name", QPDClassName);
            xml.WriteEndElement();

            xml.WriteElementString("Usercode", UserCode);
            xml.WriteElementString("Productfamilykey", ProductFamilyKey);
            xml.WriteElementString("Productkey", ProductKey);

            // Part stays open until the first of the two closing calls near the end. Type, System,
            // Position, Direction, Normal, qv_set and the optional GrilleAngle and CollarLength
            // elements are therefore all children of Part.
            xml.WriteStartElement("Part");
            xml.WriteStartElement("Type");
            xml.WriteElementString("Define", PartTypeDefine);
            xml.WriteEndElement();

            xml.WriteStartElement("System");
            xml.WriteElementString("ID", SystemID);
            xml.WriteEndElement();

            xml.WriteStartElement("Position");
            xml.WriteElementString("WCS", MagiComCommonUtils.POrVTostring(Pos));
            xml.WriteEndElement();

            xml.WriteStartElement("Direction");
            xml.WriteElementString("WCS", MagiComCommonUtils.POrVTostring(Dir));
            xml.WriteEndElement();

            xml.WriteStartElement("Normal");
            xml.WriteElementString("WCS", MagiComCommonUtils.POrVTostring(Nor));
            xml.WriteEndElement();

            xml.WriteStartElement("qv_set");
            // Invariant culture writes 12.5 as "12.5" regardless of the user's locale.
            xml.WriteElementString("ls", AirFlow_l_s.ToString(CultureInfo.InvariantCulture));
            xml.WriteEndElement();

            // A value of zero or less leaves the element out entirely.
            if( GrilleAngle_deg > 0 )
                xml.WriteElementString("GrilleAngle", GrilleAngle_deg.ToString());
            // Zero or less leaves CollarLength out as well.
            if (CollarLength_mm > 0)
                xml.WriteElementString("CollarLength", CollarLength_mm.ToString());

            // Closes Part; the next call closes CreatePart.
            xml.WriteEndElement();
            xml.WriteEndElement();

            // Flush has to come before strb.ToString, or buffered output would be missing from the
            // request.
            xml.Flush();
            xml.Close();

            return MagiCom.GetInstance().CreatePart(strb.ToString());
        }

        public static string CreateCustomObject(string SystemID, Point3D Pos, Vector3D Dir, Vector3D Nor, string CustomPartType, string ProductCode, string LayerName)
        {
            StringBuilder strb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(strb);
            xml.WriteStartElement("CreatePart");

            // Same layout as the air terminal request, without the QPD class, user code and
            // product keys, and with a fixed EWAPART_CUSTOM define.
            xml.WriteStartElement("Part");
            xml.WriteStartElement("Type");
            xml.WriteElementString("Define","EWAPART_CUSTOM");
            xml.WriteEndElement();

            xml.WriteStartElement("System");
            xml.WriteElementString("ID", SystemID);
            xml.WriteEndElement();

            xml.WriteStartElement("Position");            
            xml.WriteElementString("WCS", MagiComCommonUtils.POrVTostring(Pos));
            xml.WriteEndElement();

            xml.WriteStartElement("Direction");
            xml.WriteElementString("WCS", MagiComCommonUtils.POrVTostring(Dir));
            xml.WriteEndElement();

            xml.WriteStartElement("Normal");
            xml.WriteElementString("WCS", MagiComCommonUtils.POrVTostring(Nor));
            xml.WriteEndElement();

            // CustomPartType defaults to Special
            xml.WriteElementString("CustomPartType", string.IsNullOrEmpty(CustomPartType) ? "Special" : CustomPartType );
            // Example: an empty ProductCode writes ifcClassType "Special" and leaves out the
            // Productcode element. ProductCode "X" writes "X" in both elements.
            xml.WriteElementString("ifcClassType", string.IsNullOrEmpty(ProductCode) ? "Special" : ProductCode );            
            if (!string.IsNullOrEmpty( ProductCode ))
                xml.WriteElementString("Productcode", ProductCode);

            // Geometry and Layer are nested inside Part, and LayerName is written as given.
            xml.WriteStartElement("Geometry");
            xml.WriteStartElement("Layer");
            xml.WriteElementString("Name", LayerName );
            xml.WriteEndElement();
            xml.WriteEndElement();

            // Closes Part; the next call closes CreatePart.
            xml.WriteEndElement();
            xml.WriteEndElement();

            xml.Flush();
            xml.Close();

            return MagiCom.GetInstance().CreatePart(strb.ToString());
        }

        public static void SetGeometryForCustomObject(string PartHandle, Stream QModelStream, string QModelParams)
        {
            int binvar = 1;

            // The geometry passes through binary variable 1. It is filled, referenced from the
            // part and then freed, in that order, so the part reads the data before it is
            // released. It is freed even when the part refuses it.
            MagiComAttributeUtils.BinVariableSetData(binvar, QModelStream);
            try
            {
                // The int 1 reaches MagiCom.SetPartAtt as the text "1".
                MagiComAttributeUtils.SetPartAtt<int>(PartHandle, "/Part/Geometry/Source[0]/QModel/binvar", binvar);
            }
            finally
            {
                MagiComAttributeUtils.BinVariableFree(binvar);
            }

            // This check runs after the geometry step, so an empty QModelParams throws only once
            // the binary data has already been attached and freed.
            if (!string.IsNullOrEmpty(QModelParams))
            {
                MagiComAttributeUtils.SetPartAtt<String>(PartHandle, "/Part/Geometry/Source[0]/QModel/Params", QModelParams);
            }
            else
                throw new ArgumentException("Parameter \"QModelParams\" is null or empty");
        }
    }
}
