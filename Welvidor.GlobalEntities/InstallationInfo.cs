using System;
using System.IO;
using System.Reflection;


namespace Welvidor.GlobalEntities
{
    /// <summary>
    /// This class gathers all the informations about installed components, executing processes, etc.
    /// The idea is to gather all required informations for later use even when not all of the
    /// used resources are available at the time when they are being needed 
    /// (e.g. database is needed when loading or saving - database shoud not be 
    /// required to be available when starting an application, unless all the required functionality can not be acchieved).
    /// 
    /// </summary>
    public class InstallationInfo
    {

        /// <summary>
        /// Guards the first creation in GetInstance.
        /// </summary>
        private static object lockobject = new object();
        private static InstallationInfo INSTANCE = null;

        private string UnitTestExecutingPath = "D:\\Brarania\\exe\\x64\\Brarania.exe";

        /// <summary>
        /// Statně inicializovaný Singleton instance;
        /// </summary>
        public static InstallationInfo GetInstance()
        {
            // Double-checked creation: the outer test skips the lock once the instance exists, and
            // the inner test stops a second thread from creating another instance after waiting on
            // the lock.
            if (INSTANCE == null)
            {
                //lock is not nesesary for winforms apps
                //but I want it to be thread-safe so I have implemented it this way
                lock (lockobject)
                {
                    if (INSTANCE == null)
                    {
                        INSTANCE = new InstallationInfo();
                    }
                }
            }
            return INSTANCE;
        }
        /// <summary>
        /// The constructor is public, so instances outside the shared one can still be created.
        /// </summary>
        public InstallationInfo() { }

        private string GetEntryApplicationPath()
        {
            //this is trueonly for single file applications
            if (Assembly.GetEntryAssembly() != null)
            {
                // CodeBase is a file URI, not a plain path, so it goes through UriBuilder and
                // unescaping; escapes such as %20 become spaces again.
                string codeBase = Assembly.GetEntryAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return path;
            } else
            {
                //we are in unit testing mode - this is just for substitiution of the path
                //used in unit testing
                return UnitTestExecutingPath;
            }
        }


        /// <summary>
        /// Gets the installation directory of this application on local computer
        /// </summary>
        /// <returns></returns>
        public string GetInstallationDirectory()
        {
            // When there is no entry assembly, this is the directory of the fixed fallback path.
            return Path.GetDirectoryName(GetEntryApplicationPath());
        }

        /// <summary>
        /// Gets the installation path of the database.
        /// </summary>
        /// <returns></returns>
        public string GetDatabaseFilePath()
        {
            //first we ascertain we have local application data Braraniae repo stored
            string applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The returned path ends with a separator here but not in the fallback branch, so
            // callers should join names with Path.Combine rather than concatenation.
            applicationDataPath = Path.Combine(applicationDataPath, "Brarania\\");
            if (Directory.Exists(applicationDataPath) == false)
            {
                //when there is no Braraniae repo just return the directory where application reside
                return this.GetInstallationDirectory();
            }
            return applicationDataPath;
            
        }

        /// <summary>
        /// Gets the architecture of processors a.k.a. x32 or x64
        /// </summary>
        /// <returns></returns>
        public ushort GetPEArchitecture()
        {
            string filePath = GetEntryApplicationPath();

            // Create an io.stream and bindary reader to examine the file header information
            ushort architecture = 0;
            try
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                { 
                    using (BinaryReader binaryReader = new BinaryReader(fileStream))
                    {
                        if (binaryReader.ReadUInt16() == 23117) // checks for the DOS MZ header signature
                        { 
                            // After reading the two-byte signature the stream is at offset 2, and
                            // 2 + 0x3A = 0x3C, where a 32-bit offset to the NT header is stored.
                            fileStream.Seek(0x3A, SeekOrigin.Current); // skipping to the 0x3c offset, which shows the address of NT header
                                                                       //solving The address of the NT Header
                            fileStream.Seek((Int32)binaryReader.ReadUInt32(), SeekOrigin.Begin);
                            // Only if this signature matches is the position trusted to be inside
                            // a PE header.
                            if (binaryReader.ReadUInt32() == 17744) // checks for the PE\0\0 header
                            { 
                                // The signature is followed by the 20-byte (0x14) COFF file
                                // header, so this lands on the optional header magic word.
                                fileStream.Seek(0x14, SeekOrigin.Current); // skipping to the optional header signature
                                architecture = binaryReader.ReadUInt16();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //we supress the exception - we dont need to know the architecture by all costs
            }
            // 0x10B maps to 32 and 0x20B to 64; a missing file, an unreadable header or any other
            // value gives 0.
            if (architecture == 0x10B) return 32;
            else if (architecture == 0x20B) return 64;
            else return 0; //this should never happen
        }
    }
}
