namespace QualaTix.Models
{
    /// <summary>
    /// 통장 잔고에 대한 입출금 정보
    /// </summary>
    public class DepositInfo
    {
        /// <summary>
        /// 입금 총 갯수
        /// </summary>
        public int DepositTotalCount { get; set; }

        /// <summary>
        /// 입금 총 가격
        /// </summary>
        public int DepositTotalAmount { get; set; }

        /// <summary>
        /// 출금 총 갯수
        /// </summary>
        public int WithdrawTotalCount { get; set; }

        /// <summary>
        /// 출금 총 가격
        /// </summary>
        public int WithdrawTotalAmount { get; set; }
    }
}
