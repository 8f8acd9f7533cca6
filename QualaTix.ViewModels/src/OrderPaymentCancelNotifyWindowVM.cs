/*
 * Notifies that an order's payment was cancelled, using the core's notify order. Assigning an
 * order briefly makes the window topmost while the change is announced, and an order with zero
 * unpaid food cost closes the window by itself. The buttons open the order for editing, open
 * messaging with the order's rider, or just close.
 */
using System.Threading.Tasks;

using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Common;

namespace QualaTix.ViewModels
{
    public class OrderPaymentCancelNotifyWindowVM : OrderWindowBaseViewModel
    {
        OrderInfo _NotifyOrderInfo;
        public override OrderInfo NotifyOrderInfo
        {
            get => _NotifyOrderInfo;
            set
            {
                IsTopmost = true;
                _NotifyOrderInfo = value;
                OnPropertyChanged("NotifyOrderInfo");
                IsTopmost = false;

                // With no unpaid food cost, a background task waits three seconds and then sets
                // the close flag. This happens on every assignment, including the one in the
                // constructor.
                if (NotifyOrderInfo.UnpaidOrderFoodCost == 0)
                {
                    Task.Factory.StartNew(() =>
                    {
                        System.Threading.Thread.Sleep(3000);

                        IsWindowCloseFlag = true;
                    });
                }
            }
        }

        public OrderPaymentCancelNotifyWindowVM()
            : base()
        {
            NotifyOrderInfo = BrideVexCore.Instance.NotifyOrderInfo;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "ShowOrder")
            {
                BrideVexCore.Instance.EditingOrderInfo = new OrderInfo(NotifyOrderInfo);

                RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveListInfoVM), null);

                IsWindowCloseFlag = true;
            }
            else if(obj == "ShowRider")
            {
                BrideVexCore.Instance.EditingOrderInfo = new OrderInfo(NotifyOrderInfo);

                RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(MessageMainVM), NotifyOrderInfo.RiderIdx);

                IsWindowCloseFlag = true;
            }
            else if(obj == "Close")
            {
                IsWindowCloseFlag = true;
            }
        }
    }
}
