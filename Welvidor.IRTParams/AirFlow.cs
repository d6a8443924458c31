using System;
using System.Runtime.Serialization;

namespace Welvidor.IRTParams
{
    /// <summary>
    /// An air flow with its unit. A new AirFlow is 0 l/s.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AirFlow
    {
        [DataMember]
        private decimal mValue;

        [DataMember]
        private AirFlowUnits mUnit;

        public AirFlow()
        {
            mUnit = AirFlowUnits.l_s;
        }

        /// <summary>
        /// Litres a second are the only unit, so the value is given as it is stored.
        /// </summary>
        public decimal GetValue(AirFlowUnits unit)
        {
            return mValue;
        }
    }
}
