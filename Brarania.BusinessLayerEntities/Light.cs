/*
 * A light product whose mounting type is written into its parameter string under the key MT.
 */
using System;
using Welvidor.IRTParams;
using System.Runtime.Serialization;

namespace Brarania.BusinessLayerEntities
{
    [DataContract]
    [Serializable]
    public class Light : QPDProduct
    {
        [DataMember]
        public eMountType MountingType { get; set; }

        public Light()
        { 
        }

        /// <summary>
        /// Replaces MT with the enum's integer, so Recessed gives MT=2; when QpdParams lacks MT, no
        /// entry is added.
        /// </summary>
        public override string GenerateQPDParams()
        {
            QpdParams = OverwriteQPDParam("MT", ((int)MountingType).ToString());

            return QpdParams;
        }
    }
}
