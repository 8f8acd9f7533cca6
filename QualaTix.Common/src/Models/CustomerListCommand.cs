using QualaTix.Common;

namespace QualaTix.Models
{
    /// <summary>
    /// 고객 리스트에서 고객 관리 화면으로 보내는 명령 정보
    /// </summary>
    public class CustomerListCommand
    {
        /// <summary>
        /// 명령 종류
        /// </summary>
        public CustomerListCommandType Type { get; set; }

        /// <summary>
        /// 대상 고객
        /// </summary>
        public Customer Customer { get; set; }
    }
}
