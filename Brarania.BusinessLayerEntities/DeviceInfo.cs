/*
 * Describes an air device in a product package; the air side, requested and specific airflow,
 * connection string and cassette count carry DataMember, while the other airflow, pressure and
 * size values do not. The connection size is parsed back from the parameter string rather than
 * stored, and ProductPackage groups these devices by Airside when it builds a product key.
 */
using System;
using Welvidor.IRTParams;
using Welvidor.GlobalEntities;
using System.Runtime.Serialization;

namespace Brarania.BusinessLayerEntities
{
    [Serializable]
    [DataContract]
    public class DeviceInfo : QPDProduct
    {
        public AirFlow MaxAirflow { get; set; }
        public AirFlow MinAirflow { get; set; }
        public Pressure PressureDrop { get; set; }
        public bool CATMode0 { get; set; }

        [DataMember]
        public eAirSide Airside { get; set; }
        [DataMember]
        public AirFlow UserGivenReqAirFlow { get; set; }
        [DataMember]
        public AirFlow SpecificAirFlow { get; set; }
        [DataMember]
        public string NumberOfConnections { get; set; }
        [DataMember]
        public int NumberOfCassettes { get; set; }

        /// <summary>
        /// Reads the D entry of the parsed QpdParams as millimetres, so D=125 gives 125 mm; a
        /// missing or non-numeric entry yields a default Length.
        /// </summary>
        public Length ConnectionSize
        {
            get
            {
                string connection = "0.0";
                Length connectionSize = new Length();
                var qpdDic = GenerateQpdParamsDic();
                if (qpdDic.TryGetValue("D", out connection))
                {
                    decimal temp = 0.0M;
                    if (decimal.TryParse(connection, out temp))
                    {
                        connectionSize = new Length(temp, LengthUnits.mm, new Welvidor.IRTParams.Text());
                    }
                }

                return connectionSize;
            }
        }

        public Length Width { get; set; }
        public Length Length { get; set; }
        public Length Height { get; set; }

        public DeviceInfo()
        {
            MaxAirflow = new AirFlow();
            MinAirflow = new AirFlow();
            PressureDrop = new Pressure();
            Width = new Length();
            Length = new Length();
            Height = new Length();
            NumberOfCassettes = -1;
            UserGivenReqAirFlow = new AirFlow();
            SpecificAirFlow = new AirFlow();
            CATMode0 = false;
        }

        /// <summary>
        /// Returns the stored QpdParams unchanged, or with ;CAT=0; appended when CATMode0 is set;
        /// unlike Hood, it does not write the result back to QpdParams.
        /// </summary>
        public override string GenerateQPDParams()
        {
            if (CATMode0)
            {
                return QpdParams + ";CAT=0;";
            }

            return QpdParams;
        }
    }
}
