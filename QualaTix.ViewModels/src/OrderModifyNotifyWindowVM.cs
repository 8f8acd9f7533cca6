/*
 * Shows that an order was modified, using the core's notify order. Both buttons clear its
 * modification list and set the close flag. "ShowOrder" also opens the order in the order list
 * view.
 */
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Common;

namespace QualaTix.ViewModels
{
    public class OrderModifyNotifyWindowVM : OrderWindowBaseViewModel
    {
        public OrderModifyNotifyWindowVM()
            : base()
        {
            NotifyOrderInfo = BrideVexCore.Instance.NotifyOrderInfo;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "ShowOrder")
            {
                NotifyOrderInfo.OrderModifyInfoList.Clear();

                // A new OrderInfo built from the notice becomes the order being edited, rather
                // than the notify object itself.
                BrideVexCore.Instance.EditingOrderInfo = new OrderInfo(NotifyOrderInfo);
                RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveListInfoVM), null);

                IsWindowCloseFlag = true;
            }
            else if (obj == "Close")
            {
                NotifyOrderInfo.OrderModifyInfoList.Clear();

                IsWindowCloseFlag = true;
            }
        }
    }
}
