/*
 * Exports a product family, then reads back or deletes that export; each call locates it by the
 * same folder path and file name.
 */
using Welvidor.GlobalEntities;

namespace Welvidor.PluginService
{
    public interface IProductExporter
    {
        bool ExportProductFamily(ProductFamily ExportedItem, string ExportFilePath, string FileName);
        byte[] GetExportData(string ExportFilePath, string FileName);
        void DeleteExport(string ExportFilePath, string FileName);
    }
}
