using System;
using System.Collections.Generic;
using System.IO;
using Welvidor.GlobalEntities;
using Welvidor.PluginService;
using Brarania.BusinessLayerEntities;

namespace Brarania.BusinessLayerLogic
{
	/// <summary>
	/// This class is helper class that handles serialization of actual object and adding additional information to
	/// serialization string. This information will help other components to interpret correct type of from serialization
	/// mumbo jumbo. Serializer needs this to tell correct class to serialize and what class content is serialized.
	/// How to do this:
	/// ACAD side
	/// - First add .net class with same property names and types than there is in complex object in ACAD side.
	/// - Then add type/filetype to those dictionaries and match those with .net class
	/// This class must be in part of the component that will use serializer interface class in implementation
	/// Example:
	/// Host application (runner) implements serializer class that inherit this interface and use implementations.
	/// 
	/// </summary>
	public class BraraniaSerializer<T>: ISerializer<T>
	{
        /// <summary>
        /// Header written before the JSON payload, so a serialized line looks like
        /// {"ObjectType":"Hood"}, followed by the object JSON.
        /// </summary>
        private string object_type_before = "{\"ObjectType\":\"";
        /// <summary>
        /// Closing marker of the header; DeSerialize splits on the first occurrence of this text,
        /// so the type name must never contain it.
        /// </summary>
        private string object_type_after = "\"},";
        
        // This is for Plugin side
        public static Dictionary<ProductTypes, Type> FiletypeToType = new Dictionary<ProductTypes, Type>
        {
            {ProductTypes.Hood,typeof(Hood)},
            {ProductTypes.DeviceInfo,typeof(DeviceInfo)},
            {ProductTypes.Light,typeof(Light)}
        };
        
        // This is for ACAD Side
        public static Dictionary<Type, ProductTypes> TypeToFiletype = new Dictionary<Type, ProductTypes>
        {
            {typeof(Hood),ProductTypes.Hood},
            {typeof(DeviceInfo),ProductTypes.DeviceInfo},
            {typeof(Light),ProductTypes.Light}
        };

		/// <summary>
		/// Serialize ACAD side object prepare for sending via named pipe
		/// </summary>
        public string Serialize(T obj)
        {
            // The lookup uses the runtime type, not T, so a QPDProduct subclass missing from
            // TypeToFiletype throws KeyNotFoundException. The serialized payload must stay on one
            // line, because readers take a single line per object.
            String S = object_type_before + TypeToFiletype[obj.GetType()].ToString() + object_type_after;

            // Serialization uses the declared type T, while the header records the runtime type
            // used later to pick the deserialization target.
            S += Welvidor.PluginService.JsonHelper.JsonSerializer<T>(obj);


            return S;
        }

		/// <summary>
		/// Deserialize the string to actual object in acad side
		/// </summary>
        public T DeSerialize(string Datastring)
        {
            using (var reader = new StringReader(Datastring))
            {
                // Only the first line is parsed, and any further lines in Datastring are ignored.
                // Null or empty input makes line null and throws NullReferenceException below.
                string line = reader.ReadLine();
               
                // If the header is missing, IndexOf returns -1 and start becomes the header length
                // minus one, so Substring reads the wrong text or throws.
                int start_product_code_ = line.IndexOf( object_type_before ) + object_type_before.Length;
                int end_product_code_ =  line.IndexOf(object_type_after);
                     
                // Worked example: for {"ObjectType":"Light"},{...}, start is 15 and end is 20,
                // which gives the 5-character text "Light".
                string ObjType = line.Substring(start_product_code_, end_product_code_ - start_product_code_);
                string serializedData = line.Substring(end_product_code_ + object_type_after.Length);

                // The type names compared here must match the ProductTypes names written by
                // Serialize, because the enum ToString output is the contract.
                if(ObjType == ProductTypes.Hood.ToString())
                {
                    // The double cast through object is needed because C# does not allow a direct
                    // cast from Hood to an unconstrained T. It throws InvalidCastException if T is
                    // not compatible.
                    return (T) (object)Welvidor.PluginService.JsonHelper.JsonDeserialize<Hood>(serializedData);

                }
                else if(ObjType == ProductTypes.DeviceInfo.ToString())
                {
                    return (T)(object)Welvidor.PluginService.JsonHelper.JsonDeserialize<DeviceInfo>(serializedData);
                }
                else if (ObjType == ProductTypes.Light.ToString())
                {
                    return (T)(object)Welvidor.PluginService.JsonHelper.JsonDeserialize<Light>(serializedData);
                }
                else
                {
                    throw new Exception("Cannot deserialize object " + ObjType);
                }
                
            }
        }
    }
}
