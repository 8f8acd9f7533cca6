namespace QualaTix.Models
{
    /// <summary>
    /// Implicit values: None is 0, Discount is 1 and Extra is 2.
    /// </summary>
    public enum ChargeType
    {
        /// <summary>
        /// 해당사항 없음
        /// </summary>
        None,
        /// <summary>
        /// 할인
        /// </summary>
        Discount,
        /// <summary>
        /// 할증
        /// </summary>
        Extra
    }
}
