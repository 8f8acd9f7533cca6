namespace QualaTix.Models
{
    /// <summary>
    /// 주문 목록 출력 방식
    /// </summary>
    public enum OrderListShowType
    {
        /// <summary>
        /// 단순 일렬 복수 출력
        /// </summary>
        Simple,

        /// <summary>
        /// 상세 일렬 복수 출력
        /// </summary>
        Detail,

        /// <summary>
        /// 가로 한줄 출력
        /// </summary>
        Box
    }
}
