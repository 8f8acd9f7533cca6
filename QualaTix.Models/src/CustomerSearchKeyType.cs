namespace QualaTix.Models
{
    using QualaTix.Models.Assist;
    using System.ComponentModel;

    /// <summary>
    /// No TypeConverter is attached, so these Description attributes are not used by
    /// EnumToDescriptionConverter.
    /// </summary>
    public enum CustomerSearchKeyType
    {
        /// <summary>
        /// 전체
        /// </summary>
        [Description("전체")]
        All = 0,

        /// <summary>
        /// 연락처
        /// </summary>
        [Description("연락처")]
        CustomerTelNo,
        /// <summary>
        /// 이름
        /// </summary>
        [Description("이름")]
        CustomerName,
        /// <summary>
        /// 주소
        /// </summary>
        [Description("주소")]
        Address,
        /// <summary>
        /// 메모
        /// </summary>
        [Description("메모")]
        CustomerMemo,
    }
}
