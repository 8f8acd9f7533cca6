using System;

namespace QualaTix.Models
{
    /// <summary>
    /// 캐쉬 사용 목록 Row 데이터
    /// </summary>
    public class CashHistory
    {
        /// <summary>
        /// 기존 번호
        /// </summary>
        public long CashSeq { get; set; }

        /// <summary>
        /// 사용 금액과 입출금 유형에 대한 구분
        /// </summary>
        public string MainIdx { get; set; }

        /// <summary>
        /// 사용 금액과 입출금 유형에 대한 이름
        /// </summary>
        public string MainName { get; set; }

        /// <summary>
        /// 입출금에 대한 대상 구분
        /// </summary>
        public string TargetIdx { get; set; }

        /// <summary>
        /// 입출금에 대한 대상 이름
        /// </summary>
        public string TargetName { get; set; }

        /// <summary>
        /// 입출금에 대한 취소 유형
        /// </summary>
        public string CashCancelType { get; set; }

        /// <summary>
        /// 입출금에 대한 분류
        /// </summary>
        public CashGubunType CashGubun { get; set; }

        /// <summary>
        /// 입출금 유형
        /// </summary>
        public CashMoveType CashMoveType { get; set; }

        /// <summary>
        /// 입출금 유형에 대한 이름
        /// </summary>
        public string CashMoveTypeName { get; set; }

        /// <summary>
        /// 입출금 금액
        /// </summary>
        public int CashTotalCost { get; set; }

        /// <summary>
        /// 정산 받을 금액
        /// </summary>
        public int CashSupplyCost { get; set; }

        /// <summary>
        /// 입출금된 금액에 대한 부가가치세
        /// </summary>
        public int CashVatCost { get; set; }

        /// <summary>
        /// 화객이 운송비로 내지 않은 금액
        /// </summary>
        public int CashUserBalanceCost { get; set; }

        /// <summary>
        /// 입출금에 대한 비고(카드사 명)
        /// </summary>
        public string CashUserMemo { get; set; }

        /// <summary>
        /// 입출금 날짜
        /// </summary>
        public DateTime CashRegDatetime { get; set; }

        /// <summary>
        /// 부호 붙은 입출금 금액
        /// </summary>
        public int SignCashTotalCost { get { return CashTotalCost * (CashGubun == CashGubunType.D ? 1 : -1); } }

        /// <summary>
        /// 입출금에 대한 String
        /// </summary>
        public string CashGubunString
        {
            // Every CashGubun other than D counts as 출금, the same D-or-not test SignCashTotalCost
            // and CashTotalCostString use. In CashTotalCostString the negative format section has
            // no minus sign, so only this prefix carries the sign: 1500 shows "+1,500원" or
            // "-1,500원", and 0 with D shows "+0원".
            get { return CashGubun == CashGubunType.D ? "입금" : "출금"; }
        }

        /// <summary>
        /// 부호 붙은 입출금 대한 String
        /// </summary>
        public string CashTotalCostString
        { get { return $"{(CashGubun == CashGubunType.D ? "+" : "-")}{CashTotalCost:#,###;#,###;0}원"; } }
    }
}
