namespace QualaTix.Models
{
    /// <summary>
    /// 캐쉬 사용 목록을 저장하는 클래스
    /// </summary>
    public class CashHistoryData
    {
        /// <summary>
        /// 캐쉬 사용 목록에 대한 데이터
        /// </summary>
        public CashHistoryData()
        {
            // Both members are created up front so bindings and callers can read the totals and
            // add rows without null checks before any data is loaded.
            DepositInfo = new DepositInfo();
            CashHistory = new System.Collections.ObjectModel.ObservableCollection<CashHistory>();
        }

        /// <summary>
        /// 입출급에 대한 정보
        /// </summary>
        public DepositInfo DepositInfo { get; set; }
        
        /// <summary>
        /// 캐쉬 사용 목록
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CashHistory> CashHistory { get; set; }
    }
}
