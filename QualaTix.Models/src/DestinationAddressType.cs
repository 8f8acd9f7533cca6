namespace QualaTix.Models
{
    /// <summary>
    /// 도착지 주소 출력 방식
    /// </summary>
    public enum DestinationAddressType
    {
        /// <summary>
        /// 지번
        /// </summary>
        Jibun,
        /// <summary>
        /// 도로명
        /// </summary>
        Road,
        /// <summary>
        /// 지번(도로명)
        /// </summary>
        JibunRoad,
        /// <summary>
        /// 도로명(지번)
        /// </summary>
        RoadJibun,
    }
}
