namespace QualaTix.Models
{
    /// <summary>
    /// W is 0 and means won; P is 1 and means percent.
    /// </summary>
    public enum ChargeUnit
    {
        /// <summary>
        /// 원
        /// </summary>
        W,
        /// <summary>
        /// 퍼센트
        /// </summary>
        P
    }
}
