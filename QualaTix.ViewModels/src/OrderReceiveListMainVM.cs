using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// The live order list: today's orders from the core, filtered by state, payment, route and
    /// search text. The list controls' commands end in the core's order calls, after which the list
    /// is loaded again.
    /// </summary>
    public class OrderReceiveListMainVM : OrderListBaseVM, IReflash
    {
        /// <summary>
        /// Set from the view. It is copied onto the order only when a Cancel command arrives and is
        /// never cleared here, so the same text goes with any later cancel.
        /// </summary>
        private string _CancelReason;
        private ICommand _TextBoxCommand;

        /// <summary>
        /// 취소 사유
        /// </summary>
        public string CancelReason
        {
            get { return _CancelReason; }
            set
            {
                _CancelReason = value;
                OnPropertyChanged(nameof(CancelReason));
            }
        }

        /// <summary>
        /// 메뉴표시여부
        /// </summary>
        public bool IsUseMenu
        {
            // Read from settings on every get and never announced, so a binding sees a changed
            // setting only when it reads the value again.
            get { return Settings.Default.IsUseMenu; }
        }

        public ICommand TextBoxCommand
        {
            get
            {
                // Created on first access. Later gets return the same command instance.
                if (_TextBoxCommand == null)
                    _TextBoxCommand = new RelayCommand<string>((obj) => TextBoxCommandAction(obj));
                return _TextBoxCommand;
            }
        }

        /// <summary>
        /// Until the first LoadOrderList, the list is the core's OrderList. After that it is
        /// whatever GetOrderList returned.
        /// </summary>
        public OrderReceiveListMainVM()
        {
            OrderStateFilter = new OrderStateFilter();
            PaymentTypeFilter = new PaymentTypeFilter();
            OrderRouteFilter = new OrderRouteFilter();
            OrderInfoList = BrideVexCore.Instance.OrderList;
        }

        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            LoadOrderList();
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            // The parameter must match this spelling exactly, or the filter is not updated.
            if (obj == "UpdateFiler")
            {
                UpdateFilter();
            }
        }

        private void TextBoxCommandAction(string obj)
        {
            Logger.Debug("TextBoxCommand {0} 동작을 감지했습니다.", obj);
            // Only this parameter triggers a filter update. Other text box actions are only
            // logged.
            if (obj == "SearchOrderInfoList")
            {
                UpdateFilter();
            }
        }

        protected override void OrderReceiveListCommandAction(OrderListCommand obj)
        {
            base.OrderReceiveListCommandAction(obj);

            // The base handler has already run, so a null command or order is ignored only by the
            // switch below.
            if (obj == null || obj.Order == null)
                return;

            switch (obj.Type)
            {
                case OrderReceiveListCommandType.Cancel:
                    // Set on the order before the state change, so the reason is part of the
                    // cancel request.
                    obj.Order.OrderCancelReason = CancelReason;
                    ChangeOrderState(obj.Order, OrderState.Cancel);
                    break;
                case OrderReceiveListCommandType.Receive:
                // A plain receive and a change back to receive both request the same Receive
                // state.
                case OrderReceiveListCommandType.ChangeToReceive:
                    ChangeOrderState(obj.Order, OrderState.Receive);
                    break;
                case OrderReceiveListCommandType.Complete:
                    ChangeOrderState(obj.Order, OrderState.Complete);
                    break;
                case OrderReceiveListCommandType.TakeoutComplete:
                    ChangeOrderState(obj.Order, OrderState.TakeoutComplete);
                    break;
                case OrderReceiveListCommandType.TakeoutCancel:
                    ChangeOrderState(obj.Order, OrderState.TakeoutCancel);
                    break;
                case OrderReceiveListCommandType.Self:
                    ChangeOrderState(obj.Order, OrderState.Self);
                    break;
                case OrderReceiveListCommandType.SelfComplete:
                    ChangeOrderState(obj.Order, OrderState.SelfComplete);
                    break;
                case OrderReceiveListCommandType.SelfCancel:
                    ChangeOrderState(obj.Order, OrderState.SelfCancel);
                    break;
                case OrderReceiveListCommandType.Wait:
                    ChangeOrderState(obj.Order, OrderState.Wait);
                    break;
                case OrderReceiveListCommandType.Reserve:
                    // The reserve window asks for the time and changes the state itself.
                    BrideVexCore.Instance.EditingOrderInfo = obj.Order;
                    // The list is reloaded right after this request returns.
                    WindowManager.RequestShowWindow(typeof(OrderReserveWindowVM), typeof(MainWindowVM), true);
                    LoadOrderList();
                    break;
                case OrderReceiveListCommandType.GroupOrderReceive:
                    BrideVexCore.Instance.EditingOrderInfo = obj.Order;
                    WindowManager.RequestShowWindow(typeof(OrderGroupReceiveWindowVM), typeof(MainWindowVM), true);
                    LoadOrderList();
                    break;
                case OrderReceiveListCommandType.FoodOut:
                case OrderReceiveListCommandType.FoodOutCancel:
                    try
                    {
                        if (obj.Type == OrderReceiveListCommandType.FoodOut)
                            BrideVexCore.Instance.OderFoodOut(obj.Order);
                        else
                            BrideVexCore.Instance.OderFoodOutCancel(obj.Order);

                        // Reached only when the food-out call does not throw. On an error the list
                        // is left as it was.
                        LoadOrderList();
                    }
                    catch (RestApiException ex)
                    {
                        Logger.Error("푸드아웃 오류 : Code : {0}, Message : {1}", ex.Code, ex.Message);
                        RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "푸드아웃 오류");
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("푸드아웃 오류 : {0}", ex.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "푸드아웃 오류");
                    }
                    break;
                case OrderReceiveListCommandType.BoxDetail:
                    // The detail screen receives a new OrderInfo built from the row, not the row
                    // object itself.
                    BrideVexCore.Instance.EditingOrderInfo = new OrderInfo(obj.Order);
                    RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveListInfoVM));
                    break;
            }
        }

        /// <summary>
        /// Refreshing always fetches today's orders from the server again.
        /// </summary>
        public void Reflash()
        {
            LoadOrderList();
        }

        /// <summary>
        /// 오더 상태를 바꾸고, 바뀌면 목록을 다시 불러옵니다. (오류는 코어가 알립니다.)
        /// </summary>
        private void ChangeOrderState(OrderInfo orderInfo, OrderState orderState)
        {
            // On false nothing is logged or reloaded. The core reports the error.
            if (BrideVexCore.Instance.EditOrderState(orderInfo, orderState))
            {
                Logger.Info("오더 상태 변경 {0} → {1}", orderInfo.OrderIdx, orderState);
                LoadOrderList();
            }
        }

        private void LoadOrderList()
        {
            try
            {
                // If GetOrderList throws, the previous list and the filtered view both stay as
                // they were.
                OrderInfoList = BrideVexCore.Instance.GetOrderList();
                UpdateFilter();
            }
            catch (RestApiException e)
            {
                Logger.Error("오더 목록 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "오더 목록 조회 오류");
            }
            catch (Exception e)
            {
                Logger.Error("오더 목록 조회 오류 : {0}", e.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "오더 목록 조회 오류");
            }
        }

        /// <summary>
        /// The filter group of a state; the groups are the state filter's toggles.
        /// </summary>
        private static string StateGroup(OrderState orderState)
        {
            // States not listed here return null. They count toward AllCount only and are shown
            // only when the state filter shows everything.
            switch (orderState)
            {
                case OrderState.Wait:
                case OrderState.Reserve:
                    return "Wait";
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.Hold:
                    return "Receive";
                case OrderState.Call:
                    return "Call";
                case OrderState.PickUp:
                    return "Pickup";
                case OrderState.Takeout:
                    return "Takeout";
                case OrderState.Self:
                    return "Self";
                case OrderState.Complete:
                case OrderState.SelfComplete:
                case OrderState.TakeoutComplete:
                    return "Complete";
                case OrderState.Cancel:
                case OrderState.SelfCancel:
                case OrderState.TakeoutCancel:
                case OrderState.OrderCancel:
                    return "Cancel";
            }
            return null;
        }

        private void UpdateFilter()
        {
            if (OrderInfoList == null) return;

            // The counts are of the whole list, so every toggle shows how many orders it holds.
            var counts = OrderInfoList.GroupBy(item => StateGroup(item.OrderState)).ToDictionary(group => group.Key ?? string.Empty, group => group.Count());
            // A group with no orders has no dictionary entry and shows "0".
            Func<string, string> count = key => (counts.TryGetValue(key, out var value) ? value : 0).ToString();
            OrderStateFilter.AllCount = OrderInfoList.Count.ToString();
            OrderStateFilter.WaitCount = count("Wait");
            OrderStateFilter.ReceiveCount = count("Receive");
            OrderStateFilter.CallCount = count("Call");
            OrderStateFilter.PickupCount = count("Pickup");
            OrderStateFilter.TakeoutCount = count("Takeout");
            OrderStateFilter.SelfCount = count("Self");
            OrderStateFilter.CompleteCount = count("Complete");
            OrderStateFilter.CancelCount = count("Cancel");

            // Text search runs first, then payment and route filtering, then the state toggles
            // below. Each stage narrows the previous result.
            IEnumerable<OrderInfo> tempOrderInfoList = PaymentAndRouteFiltering(StringFiltering(OrderInfoList));

            // When every state is shown, this step is skipped, so orders in ungrouped states stay
            // visible.
            if (!OrderStateFilter.ShowAllFilter())
                tempOrderInfoList = tempOrderInfoList.Where(item =>
                {
                    switch (StateGroup(item.OrderState))
                    {
                        case "Wait": return OrderStateFilter.IsWait;
                        case "Receive": return OrderStateFilter.IsReceive;
                        case "Call": return OrderStateFilter.IsCall;
                        case "Pickup": return OrderStateFilter.IsPickup;
                        case "Takeout": return OrderStateFilter.IsTakeout;
                        case "Self": return OrderStateFilter.IsSelf;
                        case "Complete": return OrderStateFilter.IsComplete;
                        case "Cancel": return OrderStateFilter.IsCancel;
                    }
                    // Reached for ungrouped states, which are hidden whenever any state toggle is
                    // off.
                    return false;
                });

            // The deferred query is run once here into a new collection, so the bound list is
            // replaced rather than changed in place.
            ShowOrderInfoList = new ObservableCollection<OrderInfo>(tempOrderInfoList);
        }
    }
}
