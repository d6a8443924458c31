/*
 * Pairs a serialized numeric material ID with a display string that is left out of the data
 * contract.
 */
using System.Runtime.Serialization;

namespace Brarania.BusinessLayerEntities
{
    [DataContract]
    public class Material
    {
        [DataMember]
        public uint ID { get; set; }

        public string MaterialUIstring { get; set; }
    }
}
