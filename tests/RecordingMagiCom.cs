/*
 * Stands in for MagiCAD during tests. Calls that send binary variables or product data are added
 * as text lines to Calls, attribute reads are answered from Attributes, and GetVersion reports the
 * settable Version. Install must run before the code under test touches MagiCom, because it
 * replaces the instance that code reads. The members the tests don't use throw
 * NotImplementedException, so a test that reaches one fails at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welvidor.PluginService;

namespace Tests
{
    /// <summary>
    /// Test-side MagiCAD: records what the project's code sends and answers attribute reads from
    /// a dictionary. Install puts it where MagiCom keeps its instance.
    /// </summary>
    public class RecordingMagiCom : IMagiCom
    {
        /// <summary>
        /// Holds one string per recorded call, in call order, so tests can assert on the exact
        /// sequence; ManageProductData adds its XML unchanged.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
        /// <summary>
        /// When this is set, every GetPartAtt call throws instead of reading, which lets tests
        /// drive the error path.
        /// </summary>
        public bool FailReads;
        public int Version = 1;

        public static RecordingMagiCom Install()
        {
            var magiCom = new RecordingMagiCom();
            // The field is private and static, so it is reached through reflection and set with a
            // null target.
            typeof(MagiCom).GetField("INSTANCE", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, magiCom);
            return magiCom;
        }

        public string GetPartAtt(string PartHandle, string AttName)
        {
            if (FailReads)
                throw new InvalidOperationException("(1) read failed");
            string value;
            // A missing attribute reads as an empty string rather than throwing. The part handle
            // is ignored, so all parts share one attribute set.
            return Attributes.TryGetValue(AttName, out value) ? value : "";
        }

        public void SetBinVariableSize(int IVar, int SizeInBytes) { Calls.Add("SetBinVariableSize " + IVar + " " + SizeInBytes); }
        public void SetBinVariableData(int IVar, int OffsetInBytes, string HexData) { Calls.Add("SetBinVariableData " + IVar + " " + OffsetInBytes + " " + HexData); }
        public void FreeBinVariable(int IVar) { Calls.Add("FreeBinVariable " + IVar); }
        public void ManageProductData(string XmlParams) { Calls.Add(XmlParams); }
        public int GetVersion() { return Version; }
        public bool IsLoaded() { return true; }

        public void Calculate(string XmlParams) { throw new NotImplementedException(); }
        public string CreateConnectionStub(string XmlParams) { throw new NotImplementedException(); }
        public string CreatePart(string XmlParams) { throw new NotImplementedException(); }
        public void ErasePart(string XmlParams) { throw new NotImplementedException(); }
        public string GetLastError() { throw new NotImplementedException(); }
        public double GetPartAttDouble(string PartHandle, string AttName) { throw new NotImplementedException(); }
        public void GetPartAttPoint(string PartHandle, string AttName, out double x, out double y, out double z) { throw new NotImplementedException(); }
        public string ManageCalculationDatabase(string XmlParams) { throw new NotImplementedException(); }
        public void MovePart(string XmlParams) { throw new NotImplementedException(); }
        public string[] SelectPart(string XmlParams) { throw new NotImplementedException(); }
        public void SelectProduct(string XmlParams) { throw new NotImplementedException(); }
        public void SetPartAtt(string PartHandle, string AttName, string AttrValue) { throw new NotImplementedException(); }
        public void SetPartAttDouble(string PartHandle, string AttName, double AttrValue) { throw new NotImplementedException(); }
        public void SetPartAttPoint(string PartHandle, string AttName, double x, double y, double z) { throw new NotImplementedException(); }
    }
}
