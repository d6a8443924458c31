/*
 * Holds two static helpers: an extension that copies an object graph by binary-serializing it into
 * memory and reading it back, and a lookup of the entry assembly's version.
 */
using System;
using System.Reflection;

namespace Welvidor.GlobalEntities
{
    public static class Utils
    {

        /// <summary>
        /// Provides a deep clone of the object graph
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T DeepClone<T>(this T obj)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                // Every type in the graph must be serializable by BinaryFormatter, or Serialize
                // throws.
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(ms, obj);
                // Rewind so Deserialize reads from the start of the written bytes.
                ms.Position = 0;

                return (T)formatter.Deserialize(ms);
            }
        }

        public static Version GetApplicationVersion()
        {
            if (Assembly.GetEntryAssembly() != null)
            {
                return Assembly.GetEntryAssembly().GetName().Version;
            }
            else
            {
                return new Version("0.0.0.0");
            }
        }
    }
}
