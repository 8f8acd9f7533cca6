/*
 * Food payment methods numbered 0 to 3, displayed by the converter as their Description.
 */
using System.ComponentModel;
using QualaTix.Models.Assist;

namespace QualaTix.Models
{
    [TypeConverter(typeof(EnumToDescriptionConverter<OrderFoodPaymentType>))]
    public enum OrderFoodPaymentType
    {
        [Description("현금")]
        Cash = 0,
        /// <summary>
        /// Card, Advance and Variety take 1, 2 and 3 implicitly, following Cash = 0.
        /// </summary>
        [Description("카드")]
        Card,
        /// <summary>
        /// 선결제
        /// </summary>
        [Description("선결제")]
        Advance,
        /// <summary>
        /// 분할결제
        /// </summary>
        [Description("분할결제")]
        Variety
    }
}
