using System;

namespace QualaTix.Models
{
    /// <summary>
    /// 명세서 조회 아이템 클래스
    /// </summary>
    public class CardDepositHistoryData
    {
        /// <summary>
        /// 승인시간
        /// </summary>
        public DateTime? ApproveDatetime { get; set; }

        /// <summary>
        /// 취소시간
        /// </summary>
        public DateTime? CancelDatetime { get; set; }

        /// <summary>
        /// 총 충전금액
        /// </summary>
        public int TotalCost { get; set; }

        /// <summary>
        /// 제세공과금
        /// </summary>
        public int CommissionCost { get; set; }

        /// <summary>
        /// 공급가액
        /// </summary>
        public int SupplyCost { get; set; }

        /// <summary>
        /// 사용된 카드사 명
        /// </summary>
        public string AccountBankName { get; set; }

        /// <summary>
        /// 할부 개월 수
        /// </summary>
        public int RequestInstallmentPeriod { get; set; }

        /// <summary>
        /// 승인 번호
        /// </summary>
        public string ApproveNumber { get; set; }

        /// <summary>
        /// 취소 여부
        /// </summary>
        public bool DepositCancelType { get; set; }

        /// <summary>
        /// 지역화된 할부 개월 수
        /// </summary>
        public string LocalRequestInstallmentPeriod
        {
            get
            {
                // Zero months means a single lump-sum payment, so it gets its own label instead of
                // "0개월"; any other value, negative included, is shown as the number followed by
                // the month suffix.
                if (RequestInstallmentPeriod == 0)
                    return "일시불";

                //덱스트리를 DisplayFormatString 이랑 함께 사용할 경우 ##까지만 보여주는 버그가 있음.
                return $"{RequestInstallmentPeriod}개월";
            }
        }

        /// <summary>
        /// 지역화된 취소여부 텍스트
        /// </summary>
        public string LocalDepositCancelStatus
        {
            get
            {
                // False means the charge was approved and true means it was cancelled, so the
                // label depends only on this flag and not on whether CancelDatetime is set.
                if (DepositCancelType == false)
                    return "승인 완료";
                return "취소 완료";
            }
        }
    }
}
