namespace QualaTix.Models
{
    /// <summary>
    /// 선불 카드 충전 응답
    /// </summary>
    public class CardDepositResponse
    {
        /// <summary>
        /// 총 충전 금액
        /// </summary>
        public int TotalDepositAmount { get; set; }

        /// <summary>
        /// 이용가능금액
        /// </summary>
        public int AvailableAmount { get; set; }

        /// <summary>
        /// 공급가액
        /// </summary>
        public int DepositAmount { get; set; }

        /// <summary>
        /// 제세공과금
        /// </summary>
        public int CommissionAmount { get; set; }

        /// <summary>
        /// 충전 후 잔액
        /// </summary>
        public int ShopAccountBalance { get; set; }

        /// <summary>
        /// 결과 값
        /// </summary>
        public bool LocalResult { get; set; }

        /// <summary>
        /// 결과 메시지
        /// </summary>
        public string LocalMessage { get; set; }
    }
}
