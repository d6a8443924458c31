/*
 * Holds a hood's dimensions, jacket height, four side covers and material ID, all in the data
 * contract. A new instance starts with every side present, no jackets, default lengths and
 * material ID 1, and the material setter turns null back into that default.
 */
using System;
using System.Windows.Media.Media3D;
using Welvidor.IRTParams;
using System.Runtime.Serialization;

namespace Brarania.BusinessLayerEntities
{
    [Serializable]
    [DataContract]
    public class HoodBuildInfo
    {
        const string RUST_PROOF_STEEL_ID = "1";

        [DataMember]
        public Length Height { get; set; }

        [DataMember]
        public Length Length { get; set; }

        [DataMember]
        public Length Width { get; set; }

        [DataMember]
        public Length JacketHeight { get; set; }

        [DataMember]
        public Cover LeftSide { get; set; }

        [DataMember]
        public Cover Top { get; set; }

        [DataMember]
        public Cover Bottom { get; set; }

        [DataMember]
        public Cover RightSide { get; set; }

        /// <summary>
        /// The backing field itself carries DataMember, so serialized data sets it directly without
        /// passing through the setter's null check.
        /// </summary>
        [DataMember]
        private string mMaterialID;

        public HoodBuildInfo()
        {
            Height = new Length();
            Length = new Length();
            Width = new Length();
            JacketHeight = new Length();
            LeftSide = new Cover() { hasSide = true };
            RightSide = new Cover() { hasSide = true };
            Top = new Cover() { hasSide = true };
            Bottom = new Cover() { hasSide = true };
            mMaterialID = RUST_PROOF_STEEL_ID;
        }

        public string MaterialID
        {
            get
            {
                return mMaterialID;
            }
            // Null restores ID 1; ProductPackage reads 1 as R and any other ID as G in the product
            // key.
            set
            {
                if (value == null)
                {
                    mMaterialID = RUST_PROOF_STEEL_ID;
                }
                else
                {
                    mMaterialID = value;
                }
            }
        }
    }
}
