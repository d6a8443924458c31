/*
 * Declares a part and product interface driven mostly by XML parameter strings. Parts are
 * addressed by string handles, and their attributes are read and written as text, as doubles or as
 * three-coordinate points. Binary variables are addressed by an integer index, sized in bytes and
 * filled with hex text at a byte offset.
 */
namespace Welvidor.PluginService
{
    public interface IMagiCom
    {
        void Calculate(string XmlParams);
        string CreateConnectionStub(string XmlParams);
        string CreatePart(string XmlParams);
        void ErasePart(string XmlParams);
        void FreeBinVariable(int IVar);
        string GetLastError();
        string GetPartAtt(string PartHandle, string AttName);
        double GetPartAttDouble(string PartHandle, string AttName);
        /// <summary>
        /// The point comes back through three out parameters, matching the x, y, z arguments of
        /// SetPartAttPoint.
        /// </summary>
        void GetPartAttPoint(string PartHandle, string AttName, out double x, out double y, out double z);
        int GetVersion();
        bool IsLoaded();
        string ManageCalculationDatabase(string XmlParams);
        void ManageProductData(string XmlParams);
        void MovePart(string XmlParams);
        string[] SelectPart(string XmlParams);
        void SelectProduct(string XmlParams);
        void SetBinVariableData(int IVar, int OffsetInBytes, string HexData);
        void SetBinVariableSize(int IVar, int SizeInBytes);
        void SetPartAtt(string PartHandle, string AttName, string AttrValue);
        void SetPartAttDouble(string PartHandle, string AttName, double AttrValue);
        void SetPartAttPoint(string PartHandle, string AttName, double x, double y, double z);
    }
}
