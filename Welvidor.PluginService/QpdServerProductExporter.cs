/*
 * Exports a product family from the QPD database to a .qpd file, reads that file back as bytes,
 * and deletes it. The path is the plain concatenation of folder, name and ".qpd", so the folder
 * must end with a separator. For example, "C:\\exp\\" and "fam1" give "C:\\exp\\fam1.qpd". The
 * same three arguments are meant for export, then read, then delete.
 */
using System.IO;
using MagiQpdSrv;
using Welvidor.GlobalEntities;

namespace Welvidor.PluginService
{
    /// <summary>
    /// Exports Qdb items
    /// </summary>
    public class QpdServerProductExporter : IProductExporter
    {
        /// <summary>
        /// The lock is static, so exports from all exporter instances run one at a time.
        /// </summary>
        private static object thisLock = new object();
        private readonly string fileType = ".qpd";

        public QpdServerProductExporter(string DatabaseDirectoryPath)
        {
            QpdServerInitializer.Initialize(DatabaseDirectoryPath);
        }

        /// <summary>
        /// Exports Product families in QPD format
        /// </summary>
        /// <param name="ExportedItem"></param>
        public bool ExportProductFamily(ProductFamily ExportedItem, string ExportFilePath, string FileName)
        {
            lock (thisLock)
            {
                CProductSearch productSearch = QpdServerProductSearch.Create();
                CProductSearchItem resultNode = new CProductSearchItem
                {
                    id = ExportedItem.ID
                };

                return productSearch.createFamilyStreamFile(ref resultNode, ExportFilePath + FileName + fileType);
            }
        }

        public byte[] GetExportData(string ExportFilePath, string FileName)
        {
            return File.ReadAllBytes(ExportFilePath + FileName + fileType);
        }

        public void DeleteExport(string ExportFilePath, string FileName)
        {
            File.Delete(ExportFilePath + FileName + fileType);
        }
    }
}
