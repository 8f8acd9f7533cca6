using QualaTix.Models;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// Base of the order notice windows. App hands a newer copy of the same order to an open
    /// window through NotifyOrderInfo instead of opening a second one.
    /// </summary>
    public class OrderWindowBaseViewModel : BaseViewModel
    {
        OrderInfo _NotifyOrderInfo;
        bool _IsTopmost;

        /// <summary>
        /// 알림 대상 오더
        /// </summary>
        public virtual OrderInfo NotifyOrderInfo
        {
            get => _NotifyOrderInfo;
            set
            {
                // There is no equality check, so every set raises the change, even for the same
                // order. A window bound to it then re-reads the newer copy that App hands over.
                _NotifyOrderInfo = value;
                OnPropertyChanged(nameof(NotifyOrderInfo));
            }
        }

        /// <summary>
        /// 창을 맨 앞에 둘지 여부
        /// </summary>
        public bool IsTopmost
        {
            get => _IsTopmost;
            set
            {
                _IsTopmost = value;
                OnPropertyChanged(nameof(IsTopmost));
            }
        }
    }
}
