// Stand-in for the CAD vendor's product catalogue server (MagiQpdSrv), which can't be had here.
// The catalogue is the set of .qpd files (XML) in the database folder given to init; the content
// index is the set of those files that have been read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MagiQpdSrv
{
    public static class QpdSrv
    {
        private static string databaseDirectory;
        private static bool contentIndexUpdateChecked;

        /// <summary>
        /// The root element of each file read, by the file's path.
        /// </summary>
        internal static readonly SortedDictionary<string, XElement> ContentIndex = new SortedDictionary<string, XElement>(StringComparer.Ordinal);

        public static bool isInitialized()
        {
            return databaseDirectory != null;
        }

        /// <summary>
        /// Opens the catalogue in the database folder; the stand-in keeps its index in memory and
        /// needs no more settings.
        /// </summary>
        public static bool init(string databaseFolder, string indexFolder, string settings)
        {
            if (string.IsNullOrEmpty(databaseFolder) || !Directory.Exists(databaseFolder))
                return false;
            databaseDirectory = databaseFolder;
            return true;
        }

        public static bool isContentIndexUpdateChecked()
        {
            return contentIndexUpdateChecked;
        }

        public static void setContentIndexUpdateCheckedFlag()
        {
            contentIndexUpdateChecked = true;
        }

        /// <summary>
        /// Lists the .qpd files of the database folder that the index lacks, and the indexed files
        /// that are gone.
        /// </summary>
        public static bool checkContentIndexUpdate(ref string[] newFiles, ref string[] deletedFiles)
        {
            if (!isInitialized())
                return false;
            newFiles = Directory.GetFiles(databaseDirectory, "*.qpd").Where(f => !ContentIndex.ContainsKey(f)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            deletedFiles = ContentIndex.Keys.Where(f => !File.Exists(f)).ToArray();
            return true;
        }

        public static void updateContentIndexOf(string file)
        {
            ContentIndex[file] = XDocument.Load(file).Root;
        }

        public static void deleteContentIndexOf(string file)
        {
            ContentIndex.Remove(file);
        }
    }
}
