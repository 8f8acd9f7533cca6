// Stand-in: the Baemin order service (its client library and server) is a host that is not
// rebuilt here. This class only lets the program's code run: connecting logs that the service is
// not available and the link stays disconnected; no order is ever raised.
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Interwork
{
    public class BaeminInterwork : InterworkBase
    {
        public BaeminInterwork()
        {
            InterworkType = InterworkType.Baemin;
        }

        /// <summary>
        /// Connect only logs a warning and leaves IsConnected false, so this link never raises an
        /// order.
        /// </summary>
        public void Connect(string signKey)
        {
            FireOnInterworkLog(LogLevel.Warning, "배민 주문 연동 서비스가 이 빌드에 포함되어 있지 않습니다.");
            IsConnected = false;
        }
    }
}
