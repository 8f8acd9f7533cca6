namespace QualaTix.Models
{
    /// <summary>
    /// 배달 허용지역
    /// </summary>
    public class DeliveryAllowData
    {
        /// <summary>
        /// 상점식별자.
        /// </summary>
        public string ShopIdx { get; set; }

        /// <summary>
        /// 허용지역번호.
        /// </summary>
        public string DeliveryAllowSeq { get; set; }

        /// <summary>
        /// 허용지역코드.
        /// </summary>
        public string DeliveryAllowAddressCode { get; set; }

        /// <summary>
        /// 허용지역타입.('SIDO'/'SIGUNGU'/'EUPMYEONDONG'/'REMINDERADDRESS'/'EUPMYEONDONG_SPLIT')
        /// </summary>
        public string DeliveryAllowAddressType { get; set; }

        /// <summary>
        /// 시도명.
        /// </summary>
        public string DeliveryAllowAddressSido { get; set; }

        /// <summary>
        /// 시군구명.
        /// </summary>
        public string DeliveryAllowAddressSigungu { get; set; }

        /// <summary>
        /// 읍면동명.
        /// </summary>
        public string DeliveryAllowAddressEupmyeondong { get; set; }

        /// <summary>
        /// 동리명.
        /// </summary>
        public string DeliveryAllowAddressDongri { get; set; }

        /// <summary>
        /// 추가요금사용여부.('Y'/'N')
        /// </summary>
        public string DeliveryAllowAddressChargeUseYn { get; set; }

        /// <summary>
        /// 기본요금.
        /// </summary>
        public int DeliveryAllowAddressBasicCharge { get; set; }

        /// <summary>
        /// 추가요금.
        /// </summary>
        public int DeliveryAllowAddressExtraCharge { get; set; }

        /// <summary>
        /// 검색주소를GPS좌표로만든후의 번호.
        /// </summary>
        public string DeliveryLocSeq { get; set; }

        /// <summary>
        /// 건물코드.
        /// </summary>
        public string DeliveryLocBuildCode { get; set; }

        /// <summary>
        /// 건물명.
        /// </summary>
        public string DeliveryLocBuildName { get; set; }

        /// <summary>
        /// 위도.
        /// </summary>
        public double DeliveryLocLat { get; set; }

        /// <summary>
        /// 경도.
        /// </summary>
        public double DeliveryLocLng { get; set; }

        /// <summary>
        /// 지번주소.
        /// </summary>
        public string DeliveryLocJibunAddr { get; set; }

        /// <summary>
        /// 도로명주소.
        /// </summary>
        public string DeliveryLocRoadAddr { get; set; }
    }
}
