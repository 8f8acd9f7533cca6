// Stand-in: the Yogiyo order service is a host that is not rebuilt here. This class only lets the
// program's code run: a login always fails (IsLogin stays false) and no order is ever raised
// through OnInterworkYogiyoGetOrder.
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Interwork
{
    public class YogiyoInterwork : InterworkBase
    {
        public event InterworkYogiyoGetOrderEventHandler OnInterworkYogiyoGetOrder;

        public bool IsLogin { get; private set; }

        /// <summary>
        /// Always leaves IsLogin and IsConnected false and only writes a warning log, whatever id,
        /// pw and uid hold, so callers take the failed-login path.
        /// </summary>
        public void Connect(string id, string pw, string uid)
        {
            FireOnInterworkLog(LogLevel.Warning, "요기요 주문 연동 서비스가 이 빌드에 포함되어 있지 않습니다.");
            IsLogin = false;
            IsConnected = false;
        }

        /// <summary>
        /// The event is cleared before the base Dispose runs, so no subscriber is reached from here
        /// after that point.
        /// </summary>
        public override void Dispose()
        {
            IsLogin = false;
            OnInterworkYogiyoGetOrder = null;
            base.Dispose();
        }
    }
}
