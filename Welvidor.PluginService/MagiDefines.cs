namespace Welvidor.PluginService
{
    /// <summary>
    /// The duct subtypes (0 to 3) and the pipe types (20 and up) share one enum, so the numeric
    /// ranges must not overlap.
    /// </summary>
    public static class MagiDefines
    {
        /// <summary>
        /// 시스템별 SYSTEMID 값이 1~10까지인 데이터를 추가할수 없으므로 기타시스템은 SYSTEMID값이 11로 고정됩니다.
        /// </summary>
        public const int EWA_SYSTEMID_OTHERS = 11;
        /// <summary>
        /// 시스템 코드의 길이를 정의
        /// </summary>
        public const int EWA_SYSTEM_CODELEN = 8;
        /// <summary>
        /// 시스템 이름의 길이를 정의
        /// </summary>
        public const int EWA_SYSTEM_NAMELEN = 30;

        /// <summary>
        /// 시스템의 타입 정의 (덕트(Layer2) - 3, 배관(Layer1) - 4)
        /// </summary>
        public enum EWA_SystemType : int
        {
            //[덕트 시스템]
            EWA_SUBSYSTEMTYPE_OUTDOOR = 3,
            //SUPPLYAIR = 0	가 설비배관 SYSTEMPURPOSE(배관계통) 설정 값이 되고, 
            EWA_SUBSYSTEMTYPE_SUPPLY = 0,
            //EXTRACTAIR = 1 이 설비배관 INFRASTRUCTURECONNECTIONAIR(계통구분) 설정 값이 됩니다. 
            EWA_SUBSYSTEMTYPE_EXTRACT = 1,
            EWA_SUBSYSTEMTYPE_EXHAUST = 2,

            //[배관시스템]
            EWA_SYSTEMTYPE_HEAT = 20,
            EWA_SYSTEMTYPE_HEAT_RETURN = 21,
            EWA_SYSTEMTYPE_WATER = 30,
            EWA_SYSTEMTYPE_WATER_WARM = 31,
            EWA_SYSTEMTYPE_WATER_RETURN = 32,

            //하수계통도 EWA_SYSTEM_TABLE_MECH 테이블에 배관가스 워터 타입의 시스템으로서 등록 되어있으므로 
            //생성 스크립트에서 이를 고려하여줘야합니다.
            EWA_SYSTEMTYPE_SEWER = 40,
            EWA_SYSTEMTYPE_PIPING = 50,     // 배관
            EWA_SYSTEMTYPE_SPRINKLER = 60,  // 스프링클러
            EWA_SYSTEMTYPE_GAS = 80,

            /// <summary>
            /// Evaluates to 70, which lies between SPRINKLER (60) and GAS (80) and is used by no
            /// other member.
            /// </summary>
            EWA_SYSTEMTYPE_OTHERS = (EWA_SYSTEMTYPE_PIPING + 20),


            /// <summary>
            /// Evaluates to 0 and 1, the same values as SUPPLY and EXTRACT, so a switch cannot use
            /// both names of a pair as separate case labels.
            /// </summary>
            EWA_SYSTEMTYPE_OVERPRESSURE = (EWA_SYSTEMTYPE_WATER - 30),
            EWA_SYSTEMTYPE_UNDERPRESSURE = (EWA_SYSTEMTYPE_WATER - 29),

        };


    }
}
