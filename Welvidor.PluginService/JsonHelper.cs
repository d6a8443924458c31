/*
 * Converts objects to and from UTF-8 JSON text with DataContractJsonSerializer, so the types must
 * follow data contract serialization rules.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Welvidor.PluginService
{
    public class JsonHelper
    {
        /// <summary>
        /// Json serialization
        /// </summary>
        public static string JsonSerializer<T>(T t)
        {
            // Uses the runtime type of t, so members of a derived type are written too, and a null
            // t fails here.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(t.GetType());
            MemoryStream ms = new MemoryStream();
            ser.WriteObject(ms, t);
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();
            return jsonString;
        }

        /// <summary>
        /// Json deserialization
        /// </summary>
        public static T JsonDeserialize<T>(string jsonString)
        {
            // Uses the declared T, unlike JsonSerializer, which uses the runtime type.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            return (T)ser.ReadObject(ms);
        }
    }
}
