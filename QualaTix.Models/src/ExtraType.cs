namespace QualaTix.Models
{
    using QualaTix.Models.Assist;
    using System.ComponentModel;

    /// <summary>
    /// Implicit values run from 0 to 6 in declaration order. Inserting a member shifts every later
    /// stored value.
    /// </summary>
    [TypeConverter(typeof(EnumToDescriptionConverter<ExtraType>))]
    public enum ExtraType
    {
        /// <summary>
        /// 별도의 추가 할증
        /// </summary>
        [Description("별도의 추가 할증")]
        ExtraAddition = 0,
        /// <summary>
        /// 요일 할증
        /// </summary>
        [Description("요일 할증")]
        ExtraDay,
        /// <summary>
        /// 주문금액 할증
        /// </summary>
        [Description("주문금액 할증")]
        ExtraFoodPrice,
        /// <summary>
        /// 적용일정 할증
        /// </summary>
        [Description("적용일정 할증")]
        ExtraSchedule,
        /// <summary>
        /// 시간 할증
        /// </summary>
        [Description("시간 할증")]
        ExtraTime,
        /// <summary>
        /// 날씨 할증 비오는날
        /// </summary>
        [Description("날씨할증(비)")]
        ExtraWeatherRain,
        /// <summary>
        /// 날씨 할증 눈온날
        /// </summary>
        [Description("날씨할증(눈)")]
        ExtraWeatherSnow
    }
}
