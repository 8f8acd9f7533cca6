namespace QualaTix.Models
{
    using System.ComponentModel;
    using QualaTix.Models.Assist;

    /// <summary>
    /// 주문 링크 방식
    /// </summary>
    public enum OrderLinkMethod
    {
        /// <summary>
        /// 직접입력
        /// </summary>
        [Description("직접 입력")]
        Direct,

        /// <summary>
        /// POS연동
        /// </summary>
        [Description("포스 연동")]
        Pos,

        /// <summary>
        /// 영수증 연동
        /// </summary>
        [Description("영수증 연동")]
        Receipt
    }
}
