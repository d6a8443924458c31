/*
 * Starts the process-wide QPD server once, under a static lock, using one database directory. On
 * the first start it also brings the content index in line with the files, adding entries for new
 * files and removing those for deleted ones. Initialize returns true when the server was already
 * running, or when it starts and the index step does not throw.
 */
using System;
using System.Windows;
using System.Threading;
using log4net;

using MagiQpdSrv;

namespace Welvidor.PluginService
{
    /// <summary>
    /// Initializes QPD.
    /// To prevent mulitple initialization thread-safe-lock is used.
    /// Thread-safe-lock is not mandantory, since subsequent provider initialization won't cause QPD to be initialized.
    /// </summary>
    class QpdServerInitializer
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(QpdServerInitializer));

        //This ensures that no other thread tries to modify database while another thread is updating database.
        private static object thisLock = new object();

        public static bool Initialize(string DatabaseDirectoryPath)
        {
            lock (thisLock)
            {
                bool result = QpdSrv.isInitialized();
                if (!result)
                {
                    result = QpdSrv.init(DatabaseDirectoryPath, DatabaseDirectoryPath, "");

                    // The index is checked only when the server has not already recorded a check.
                    // If the index step throws, the result becomes false, but the server stays
                    // initialised, so a later call returns true from isInitialized without
                    // retrying the index.
                    if (result && !QpdSrv.isContentIndexUpdateChecked())
                    {
                        try
                        {
                            UpdateIndexIfNeeded();
                        }
                        catch (Exception e)
                        {
                            Log.Error("Index update raised an exception.", e);
                            result = false;
                        }
                    }
                }

                return result;
            }

        }

        /// <summary>
        /// Deleted files are removed from the index before new ones are added. The checked flag is
        /// set whenever the check itself succeeds, even with no changes. When the check fails, the
        /// flag stays unset and the method returns false.
        /// </summary>
        private static bool UpdateIndexIfNeeded()
        {
            String[] newFiles = { }, deletedFiles = { };

            if (QpdSrv.checkContentIndexUpdate(ref newFiles, ref deletedFiles))
            {
                if (newFiles.Length > 0 || deletedFiles.Length > 0)
                {
                    foreach (var deletedFile in deletedFiles)
                    {
                        QpdSrv.deleteContentIndexOf(deletedFile);
                    }
                    foreach (var newFile in newFiles)
                    {
                        QpdSrv.updateContentIndexOf(newFile);
                    }
                }
                QpdSrv.setContentIndexUpdateCheckedFlag();
                return true;
            }

            return false;
        }
    }
}
