using System;
using System.Runtime.Serialization;

namespace Welvidor.IRTParams
{
    /// <summary>
    /// A length with its unit. A new Length is 0 mm.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Length
    {
        [DataMember]
        private decimal mValue;

        [DataMember]
        private LengthUnits mUnit;

        [DataMember]
        private Text mText;

        public Length()
        {
            mUnit = LengthUnits.mm;
            mText = new Text();
        }

        public Length(decimal value, LengthUnits unit, Text text)
        {
            mValue = value;
            mUnit = unit;
            mText = text;
        }

        /// <summary>
        /// Millimetres are the only unit, so the value is given as it is stored.
        /// </summary>
        public decimal GetValue(LengthUnits unit)
        {
            return mValue;
        }
    }
}
