namespace QualaTix.Models
{
    /// <summary>
    /// 주소 정보를 담는 클래스
    /// </summary>
    public class AddressInfo
    {
        /// <summary>
        /// 지번 주소인지 도로명 주소인지에 대한 구분자
        /// </summary>
        public AddressInfoType SearchType { get; set; }
        /// <summary>
        /// 지번 주소
        /// </summary>
        public string AddressName { get; set; }
        /// <summary>
        /// 건물명
        /// </summary>
        public string PlaceName { get; set; }

        /// <summary>
        /// 도로명 주소
        /// </summary>
        public string RoadAddressName { get; set; }

        /// <summary>
        /// 지번 주소에 대한 위치 위도
        /// </summary>
        public double AddressLat { get; set; }

        /// <summary>
        /// 지번 주소에 대한 위치 경도
        /// </summary>
        public double AddressLng { get; set; }

        /// <summary>
        /// 해당 주소에 대한 형태(도로명, 아파트, 빌딩 등)
        /// </summary>
        public string AddressType { get; set; }

        /// <summary>
        /// 고유번호(PNU)
        /// </summary>
        public string AddressCode { get; set; }

        /// <summary>
        /// 건물명
        /// </summary>
        public string BuildingName { get; set; }

        /// <summary>
        /// 법정동 코드
        /// </summary>
        public string AddressBCode { get; set; }

        /// <summary>
        /// 행정동 코드
        /// </summary>
        public string AddressHCode { get; set; }

        /// <summary>
        /// 법정동 명칭
        /// </summary>
        public string AddressBName { get; set; }

        /// <summary>
        /// 행정동 명칭
        /// </summary>
        public string AddressHName { get; set; }

        /// <summary>
        /// 지번주소 + 건물명
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // If PlaceName is null or empty, the result still ends with a trailing space after the
            // lot-number address.
            return $"{AddressName} {PlaceName}";
        }

    }
}
