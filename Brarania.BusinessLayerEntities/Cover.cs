/*
 * Serializable flags for one side of a hood: whether the side panel is present and whether it has
 * a jacket, both false until set.
 */
using System;
using System.Windows.Media.Media3D;
using System.Runtime.Serialization;

namespace Brarania.BusinessLayerEntities
{
    [Serializable]
    [DataContract]
    public class Cover
    {
        [DataMember]
        public bool hasSide { get; set; }

        [DataMember]
        public bool hasJackect { get; set; }

        public Cover()
        {
            hasSide = false;
            hasJackect = false;
        }
    }
}
