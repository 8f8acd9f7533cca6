/*
 * Describes one surcharge for display: TitleString names it, and ChargeString shows either a fixed
 * amount or a min–max range.
 */
namespace QualaTix.Models
{
    public class ExtraChargeInfo
    {
        public ExtraType ExtraType { get; set; }
        public string ExtraTitle { get; set; }

        /// <summary>
        /// 추가 요금.
        /// </summary>
        public int ExtraCharge { get; set; } = -1;

        /// <summary>
        /// 최소 추가 요금.
        /// </summary>
        public int MinCharge { get; set; }

        /// <summary>
        /// 최대 추가 요금.
        /// </summary>
        public int MaxCharge { get; set; }

        /// <summary>
        /// 할증 이름.
        /// </summary>
        public string TitleString
        {
            get
            {
                return ExtraType != ExtraType.ExtraSchedule ? ExtraType.Description() : string.Format("특정일 할증({0})", ExtraTitle);
            }
            set
            {
            }
        }
        public string ChargeString
        {
            get
            {
                // ExtraCharge starts at -1, so the range is shown until a non-negative charge is
                // set. MinCharge 1000 and MaxCharge 3000 give "1,000원~3,000원", and the format's
                // third section prints zero as "0".
                return 0 > ExtraCharge ? string.Format("{0:#,###;-#,###;0}원~{1:#,###;-#,###;0}원", MinCharge, MaxCharge) : string.Format("{0:#,###;-#,###;0}원", ExtraCharge);
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", this.TitleString, this.ChargeString);
        }
    }
}
