/*
 * A hood product whose build details (sizes, material and covers) live in a HoodBuildInfo, and
 * whose parameter string is rebuilt from those details and stored in QpdParams each time it is
 * generated.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Media.Media3D;
using System.Runtime.Serialization;
using Welvidor.IRTParams;

namespace Brarania.BusinessLayerEntities
{
    [Serializable]
    [DataContract]
    public class Hood : QPDProduct
    {
        [DataMember]
        public HoodBuildInfo hoodBuildInfo { get; set; }

        public Hood()
        {
            hoodBuildInfo = new HoodBuildInfo();
        }

        /// <summary>
        /// Lengths are written in mm; W1 to W4 flag side panels and CP1 to CP4 jackets in the order
        /// Bottom, LeftSide, Top, RightSide, each as 1 or 0, and the string ends with HT without a
        /// trailing semicolon.
        /// </summary>
        public override string GenerateQPDParams()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("L={0};W={1};H={2};", hoodBuildInfo.Length.GetValue(LengthUnits.mm), hoodBuildInfo.Width.GetValue(LengthUnits.mm), hoodBuildInfo.Height.GetValue(LengthUnits.mm)));
            sb.Append(string.Format("MAT={0};", hoodBuildInfo.MaterialID));
            sb.Append(string.Format("W1={0};W2={1};W3={2};W4={3};", hoodBuildInfo.Bottom.hasSide ? 1 : 0, hoodBuildInfo.LeftSide.hasSide ? 1 : 0, hoodBuildInfo.Top.hasSide ? 1 : 0, hoodBuildInfo.RightSide.hasSide ? 1 : 0));
            sb.Append(string.Format("CP1={0};CP2={1};CP3={2};CP4={3};", hoodBuildInfo.Bottom.hasJackect ? 1 : 0, hoodBuildInfo.LeftSide.hasJackect ? 1 : 0, hoodBuildInfo.Top.hasJackect ? 1 : 0, hoodBuildInfo.RightSide.hasJackect ? 1 : 0));
            sb.Append(string.Format("HT={0}", hoodBuildInfo.JacketHeight.GetValue(LengthUnits.mm)));

            QpdParams = sb.ToString();
            return QpdParams;
        }
    }
}
