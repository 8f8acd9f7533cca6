/*
 * Lets the user pick a pickup request time for the order being edited in the core, changing that
 * shared OrderInfo directly. The constructor asks the core for delivery charge data and removes
 * the order's delay from the stored time. It then clamps that time to the smallest offered option
 * and makes sure the value appears among the choices. Picking a time writes it into the order. OK
 * adds the delay back and saves the cook-after-call flag, while Cancel stores -1.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Common;
using System.Windows.Input;

namespace QualaTix.ViewModels
{
    public class OrderGroupDeliveryTimeWindowVM : BaseViewModel
    {
        bool _IsOrderCookAfterCallUse;
        OrderInfo _SelectedOrderInfo;
        ObservableCollection<ComboBoxItemData<int>> _DeliveryTimeItems;
        ObservableCollection<ShopPickupRequestTimeItem> _ShopPickupRequestTimeItemList;
        ICommand _ShopPickupRequestTimeCommand;

        public bool IsOrderCookAfterCallUse
        {
            get { return _IsOrderCookAfterCallUse; }
            set { _IsOrderCookAfterCallUse = value; OnPropertyChanged("IsOrderCookAfterCallUse"); }
        }

        public OrderInfo SelectedOrderInfo
        {
            get { return _SelectedOrderInfo; }
            set { _SelectedOrderInfo = value; OnPropertyChanged("SelectedOrderInfo"); }
        }

        /// <summary>
        /// Not cached: each read returns the core's current traffic data.
        /// </summary>
        public DeliveryCallTrafficData DeliveryCallTrafficData
        {
            get { return BrideVexCore.Instance.DeliveryCallTrafficData; }
        }

        public ObservableCollection<ComboBoxItemData<int>> DeliveryTimeItems
        {
            get { return _DeliveryTimeItems; }
            set { _DeliveryTimeItems = value; OnPropertyChanged("DeliveryTimeItems"); }
        }

        public ObservableCollection<ShopPickupRequestTimeItem> ShopPickupRequestTimeItemList
        {
            get { return _ShopPickupRequestTimeItemList; }
            set { _ShopPickupRequestTimeItemList = value; OnPropertyChanged("ShopPickupRequestTimeItemList"); }
        }

        public ICommand ShopPickupRequestTimeCommand
        {
            get
            {
                if (_ShopPickupRequestTimeCommand == null)
                    _ShopPickupRequestTimeCommand = new RelayCommand<int>((obj) => this.ShopPickupRequestTimeAction(obj));

                return _ShopPickupRequestTimeCommand;
            }
        }

        public OrderGroupDeliveryTimeWindowVM()
        {
            SelectedOrderInfo = BrideVexCore.Instance.EditingOrderInfo;

            try
            {
                // Failures are only logged, so the window still opens with whatever traffic data
                // the core holds.
                BrideVexCore.Instance.GetDeliveryCharge(SelectedOrderInfo);
            }
            catch (RestApiException ex)
            {
                Logger.Error("배달료 책정 조회 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("배달료 책정 조회 오류 Message : {0}", ex.ToString());
            }

            // The stored time includes the delay, while the window works on the time without it.
            // Example: delivery 40 and delay 10 show as 30, and OK later turns 30 back into 40.
            SelectedOrderInfo.OrderDeliveryTime = SelectedOrderInfo.OrderDeliveryTime - SelectedOrderInfo.DelayTime;

            ShopPickupRequestTimeItemList = new ObservableCollection<ShopPickupRequestTimeItem>(this.DeliveryCallTrafficData.ShopPickupRequestTimeItemList);

            // Min throws when the traffic data has no pickup times, so at least one option must
            // exist.
            var min = this.DeliveryCallTrafficData.ShopPickupRequestTimeItemList.Min(item => item.ShopPickupRequestTime);

            // A time below every option is raised to the smallest one; for example, 5 becomes 10
            // when the options are 10, 20 and 30.
            if(SelectedOrderInfo.OrderDeliveryTime < min)
                SelectedOrderInfo.OrderDeliveryTime = min;

            // A current time that matches no option is added as a checked item. The list is then
            // rebuilt in ascending order and the collection replaced, so the binding receives a
            // new list.
            if(ShopPickupRequestTimeItemList.FirstOrDefault(item => item.ShopPickupRequestTime == SelectedOrderInfo.OrderDeliveryTime) == null &&
                  GetType() != typeof(OrderReceiveMainVM))
            {
                ShopPickupRequestTimeItemList.Add(new ShopPickupRequestTimeItem() { ShopPickupRequestTime = SelectedOrderInfo.OrderDeliveryTime, IsChecked = true });

                ShopPickupRequestTimeItemList = new ObservableCollection<ShopPickupRequestTimeItem>(ShopPickupRequestTimeItemList.OrderBy(item => item.ShopPickupRequestTime));
            }

            IsOrderCookAfterCallUse = SelectedOrderInfo.OrderCookAfterCallUseYn;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "OK")
            {
                SelectedOrderInfo.OrderCookAfterCallUseYn = IsOrderCookAfterCallUse;
                // Re-adds the delay removed in the constructor, so the stored time includes it
                // again.
                SelectedOrderInfo.OrderDeliveryTime = SelectedOrderInfo.OrderDeliveryTime + SelectedOrderInfo.DelayTime;
            }
            else if(obj == "Cancel")
            {
                // Cancel does not restore the original time; it leaves -1 in the shared order.
                SelectedOrderInfo.OrderDeliveryTime = -1;
            }

            WindowClose();
        }

        protected virtual void ShopPickupRequestTimeAction(int obj)
        {
            Logger.Debug("ShopPickupRequestTimeAction : {0}", obj);

            SelectedOrderInfo.OrderDeliveryTime = obj;
        }
    }
}
