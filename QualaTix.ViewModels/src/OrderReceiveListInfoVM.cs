/*
 * Drives a screen that shows one received order for viewing or editing. AcyncInitializeData resets
 * the screen flags, fetches the detail of the order held in
 * BrideVexCore.Instance.EditingOrderInfo, and uses its state to decide whether editing is allowed
 * and which input panel is shown. ButtonAction then dispatches command strings from the view:
 * saving edits, re-receiving the order as a new entry in the shared OrderReceiveList, a confirm
 * popup for cancelling, printing, and navigation back to the list. Both methods work on the
 * inherited SelectedOrderInfo and raise property-change notifications by hand after changing it in
 * place.
 */
using System;
using System.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;
using QualaTix.Interwork;
using Newtonsoft.Json;

namespace QualaTix.ViewModels
{
    public class OrderReceiveListInfoVM : OrderReceiveAndInfoCommomVM
    {

        /// <summary>
        /// Backing field for the cancel-confirmation popup. The OrderGroupsCancel command sets it,
        /// the OK and cancel commands clear it, and initialization resets it.
        /// </summary>
        private bool _IsShowOrderGroupsCancelPopup;
        
        /// <summary>
        /// The setter notifies on every assignment, even when the value does not change.
        /// </summary>
        public bool IsShowOrderGroupsCancelPopup
        {
            get { return _IsShowOrderGroupsCancelPopup; }
            set
            {
                _IsShowOrderGroupsCancelPopup = value;
                OnPropertyChanged(nameof(IsShowOrderGroupsCancelPopup));
            }
        }

        private object _EupmyeondongSelectedItem;

        public object EupmyeondongSelectedItem
        {
            get { return _EupmyeondongSelectedItem; }
            set
            {
                // Both operands are typed object, so this compares references: assigning a
                // different instance with equal content still counts as a change and notifies.
                if (_EupmyeondongSelectedItem != value)
                {
                    _EupmyeondongSelectedItem = value;
                    OnPropertyChanged(nameof(EupmyeondongSelectedItem));
                }
            }
        }

        private object _BuildSelectedItem;

        public object BuildSelectedItem
        {
            get { return _BuildSelectedItem; }
            set
            {
                if (_BuildSelectedItem != value)
                {
                    _BuildSelectedItem = value;
                    OnPropertyChanged(nameof(BuildSelectedItem));
                }
            }
        }

        public OrderReceiveListInfoVM()
        {
        }

        /// <summary>
        /// Resets the flags first, so a reused instance never carries panel or popup state over
        /// from the previous order.
        /// </summary>
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            EupmyeondongSelectedItem = null;
            BuildSelectedItem = null;
            IsEditMode = true;
            IsShowOrderGroupsCancelPopup = false;
            IsShowDelayTime = false;

            // With no order to load, the method stops here with IsEditMode still true and no panel
            // flag (IsInputMap, IsInputDestination, IsOrderHistory) set.
            if (BrideVexCore.Instance.EditingOrderInfo == null)
            {
                return;
            }

            try
            {
                // The flag is cleared while the fetched order is assigned and set again once
                // loading is done. If the fetch throws, it stays false.
                _isUpdateDeliveryCharge = false;

                var resultInfo = new OrderInfo(BrideVexCore.Instance.GetOrderDetail(BrideVexCore.Instance.EditingOrderInfo));
                SelectedOrderInfo = new OrderInfo(resultInfo);

                // The coordinates are assigned explicitly from the fetched detail after the copy
                // is built.
                SelectedOrderInfo.OrderDestinationLat = resultInfo.OrderDestinationLat;
                SelectedOrderInfo.OrderDestinationLng = resultInfo.OrderDestinationLng;

                SetMenuNo();
                OrderShopSupportFund = SelectedOrderInfo.OrderShopSupportFund;

                _isUpdateDeliveryCharge = true;

                // Completed and cancelled states of every route make the order read-only. Every
                // other state keeps IsEditMode true.
                switch (SelectedOrderInfo.OrderState)
                {
                    case OrderState.Cancel:
                    case OrderState.SelfCancel:
                    case OrderState.TakeoutCancel:
                    case OrderState.Complete:
                    case OrderState.SelfComplete:
                    case OrderState.TakeoutComplete:
                    case OrderState.OrderCancel:
                        IsEditMode = false;
                        break;
                }

                // Because the first switch already ran, Cancel and OrderCancel always arrive here
                // with IsEditMode false and show the history panel. Hold stays editable and shows
                // the destination input. Every other state shows the map.
                switch (SelectedOrderInfo.OrderState)
                {
                    case OrderState.Hold:
                    case OrderState.Cancel:
                    case OrderState.OrderCancel:
                        if (IsEditMode)
                        {
                            IsInputDestination = true;
                        }
                        else
                        {
                            IsOrderHistory = true;
                        }
                        break;

                    default:
                        IsInputMap = true;
                        break;
                }

                if (SelectedOrderInfo.OrderRoute == OrderRoute.Shop)
                {
                    // A shop order with no menu lines gets a single entry priced at OrderFoodCost,
                    // so the menu list is never empty.
                    if (SelectedOrderInfo.OrderMenu.Count == 0)
                    {
                        SelectedOrderInfo.OrderMenu.Add(new MenuInfo() {
                            MenuName = "임의메뉴",
                            MenuPrice = SelectedOrderInfo.OrderFoodCost
                        });
                    }
                }

                // These notifications are needed because the menu list and coordinates were
                // changed inside the object, which raises nothing on its own.
                base.OnPropertyChanged(nameof(SelectedOrderInfo));
                base.OnPropertyChanged(nameof(TotalMenuPrice));

                SetMapMarker(SelectedOrderInfo);
            }
            catch(RestApiException ex)
            {
                // Any load failure makes the screen read-only and reports the failure to the user.
                // REST errors show the server message, and other errors show the generic system
                // message.
                IsEditMode = false;

                Common.Logger.Error("오더상세 조회 오류 : Code : {0}, Message : {1}", ex.Code, ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "오더상세 조회 오류");
            }
            catch (Exception ex)
            {
                IsEditMode = false;

                Common.Logger.Error("오더상세 조회 오류 : {0}", ex);
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "오더상세 조회 오류");
            }

            // Read-only screens always show the map. A Cancel order therefore ends with both
            // IsOrderHistory and IsInputMap true.
            if (!IsEditMode)
            {
                IsInputMap = true;
            }
        }

        /// <summary>
        /// The base handler runs first for every command. The cases below that return early also
        /// skip the notifications at the end of the method.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            switch (obj)
            {
                case "EditOrder":
                    {
                        // An invalid order stops here, so nothing is sent to the server.
                        if (SelectedOrderInfo == null || !CheckOrderIntegrity(SelectedOrderInfo))
                        {
                            return;
                        }

                        try
                        {
                            BrideVexCore.Instance.EditOrder(SelectedOrderInfo);

                            // Navigation back to the list happens only when EditOrder does not
                            // throw. On an error the user stays on this screen with the edits
                            // still in place.
                            RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveListMainVM));
                        }
                        catch (RestApiException ex)
                        {
                            Common.Logger.Error("오더 수정 오류 : Code : {0}, Message : {1}", ex.Code, ex.Message);
                            RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "오더 수정 오류");
                        }
                        catch (Exception ex)
                        {
                            Common.Logger.Error("오더 수정 오류 : {0}", ex);
                            RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "오더 수정 오류");
                        }
                    }
                    break;

                case "ReReceive":
                    {
                        if (SelectedOrderInfo == null)
                        {
                            return;
                        }

                        // The food cost comes from the menu total when menus are in use and from
                        // the manually entered cost otherwise. The delivery charge is then
                        // recomputed for the copy.
                        var resultInfo = SelectedOrderInfo.ReReceiveCopy();

                        resultInfo.OrderFoodCost = Settings.Default.IsUseMenu ? TotalMenuPrice : OrderFoodCost;

                        GetDeliveryCharge(resultInfo);

                        // Unchecking every existing entry first leaves the re-received order as
                        // the only checked one in the shared list.
                        foreach (var item in BrideVexCore.Instance.OrderReceiveList)
                        {
                            item.IsChecked = false;
                        }

                        resultInfo.IsChecked = true;

                        if (SelectedOrderInfo.OrderState != OrderState.Cancel)
                        {
                            // Except for cancelled orders, the delivery time resets to the
                            // earliest pickup time offered. Min throws if
                            // ShopPickupRequestTimeItemList is empty.
                            resultInfo.OrderDeliveryTime = ShopPickupRequestTimeItemList.Min(item => item.ShopPickupRequestTime);
                        }

                        // A new OrderInfo wrapping the prepared copy is added, and the receive
                        // screen is then opened.
                        BrideVexCore.Instance.OrderReceiveList.Add(new OrderInfo(resultInfo));

                        RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveMainVM));
                    }
                    break;

                case "OrderGroupsCancel":
                    {
                        if (SelectedOrderInfo == null)
                        {
                            return;
                        }

                        // Cancelling is two-step. This case only opens the popup, and the actual
                        // state change waits for OrderGroupsCancelOK.
                        IsShowOrderGroupsCancelPopup = true;
                    }
                    break;
                case "OrderGroupsCancelOK":
                    {
                        if (SelectedOrderInfo == null)
                        {
                            return;
                        }

                        IsShowOrderGroupsCancelPopup = false;

                        // The screen leaves for the list only when the state change reports
                        // success. Otherwise the popup closes and the user stays here.
                        if (BrideVexCore.Instance.EditOrderState(SelectedOrderInfo, OrderState.Cancel))
                        {
                            RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveListMainVM));
                        }
                    }
                    break ;
                case "OrderGroupsCancelCancel":
                    {
                        if (SelectedOrderInfo == null)
                        {
                            return;
                        }

                        IsShowOrderGroupsCancelPopup = false;
                    }
                    break;
                case "OrderPrint":
                    {
                        // The receipt is printed with the origin text and menu-usage settings.
                        BrideVexCore.Instance.PrintOrderReceipt(SelectedOrderInfo, Settings.Default.OriginText, Settings.Default.IsUseMenu);
                    }
                    break;
                case "GotoOrderReceiveList":
                    {
                        RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveListMainVM));
                    }
                    break;
                default:
                    break;
            }

            // Raised after every command that did not return early, including unknown ones, so
            // bindings pick up in-place changes such as the recomputed totals.
            base.OnPropertyChanged(nameof(TotalMenuPrice));
            base.OnPropertyChanged(nameof(SelectedOrderInfo));
        }
    }
}
