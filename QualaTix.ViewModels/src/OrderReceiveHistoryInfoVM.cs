/*
 * A read-only view model for a single past order. On initialisation it fetches that order's detail
 * through the core singleton, sets menu numbers, flags finished or cancelled orders as history,
 * refreshes the menu total and places a map marker. Button actions either return to the history
 * list, print the order, or re-send it: the order is copied, its delivery charge is fetched, it is
 * made the only checked entry in the receive list, it is appended there, and the view switches to
 * the receive screen. Failed server calls are logged, turn off map input and show a message box.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    public class OrderReceiveHistoryInfoVM : OrderReceiveAndInfoCommomVM
    {
        #region Property

        /// <summary>    
        /// 배달비 수정 가능여부
        /// </summary>    
        public bool IsOrderFoodCostEditMode
        {
            // Fixed to false, so this history view never lets the delivery cost be edited.
            get { return false; }
        }

        public bool IsPaymentTypeAndMenuEditMode
        {
            // Also always false: payment type and menu stay locked here.
            get { return false; }
        }


        /// <summary>    
        /// 배달예정시간
        /// </summary>    
        public ObservableCollection<ComboBoxItemData<int>> DeliveryTimeItems
        {
            // Returns null, so no delivery-time choices are offered in this view.
            get { return null; }
        }

        /// <summary>    
        /// 음식결제타입 항목
        /// </summary>    
        public ObservableCollection<ComboBoxItemData<OrderFoodPaymentType>> OrderFoodPaymentTypeItems
        {
            get { return null; }
        }

        #endregion

        #region Command

        public ICommand TextBoxCommand
        {
            // These commands all return null, so controls bound to them have no action in this
            // view.
            get { return null; }
        }

        public ICommand MouseCommand
        {
            get { return null; }
        }

        public ICommand ShopPickupRequestTimeCommand
        {
            get { return null; }
        }

        public ICommand GetDestinationInfoCommand
        {
            get { return null; }
        }

        public ICommand InputMapClickCommand
        {
            get { return null; }
        }

        #endregion

        #region Constructor

        public OrderReceiveHistoryInfoVM()
        {
        }

        #endregion

        #region Override from BaseViewModel

        public override void AcyncInitializeData()
        {
            // The base fills ShopPickupRequestTimeItemList, which the SelectedOrderInfo setter
            // below reads.
            base.AcyncInitializeData();

            // Map input starts enabled; each failure path below turns it off again.
            IsEditMode = false;
            IsInputMap = true;

            if (BrideVexCore.Instance.EditingOrderInfo != null)
            {
                try
                {
                    // Fetches fresh detail for the core's current editing order and wraps it in a
                    // new OrderInfo, replacing whatever was selected before.
                    SelectedOrderInfo = new OrderInfo(BrideVexCore.Instance.GetOrderDetail(BrideVexCore.Instance.EditingOrderInfo));

                    SetMenuNo();

                    // Complete, OrderCancel and Cancel mark the order as history; IsOrderHistory is
                    // only ever set to true here, never cleared.
                    if (SelectedOrderInfo.OrderState == OrderState.Complete
                        || SelectedOrderInfo.OrderState == OrderState.OrderCancel
                        || SelectedOrderInfo.OrderState == OrderState.Cancel)
                    {
                        IsOrderHistory = true;
                    }

                    // Raised by name so bindings re-read the menu total once the loaded order's
                    // menus are in place.
                    OnPropertyChanged("TotalMenuPrice");

                    SetMapMarker(SelectedOrderInfo);
                }
                catch (RestApiException e)
                {
                    Logger.Error("오더상세 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                    IsInputMap = false;
                    RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "오더상세 조회 오류");
                }
                catch (Exception e)
                {
                    Logger.Error("오더상세 조회 오류 : {0}", e.ToString());
                    IsInputMap = false;
                    RequestMainWindowVM.RequestShowMessageBox(this, QualaTix.ViewModels.Properties.Resources.SystemErrorMessage, "오더상세 조회 오류");
                }

                // Runs even after a failed load, so it reads whatever SelectedOrderInfo then
                // holds; the null check skips the copy when none was ever set.
                if (SelectedOrderInfo != null)
                {
                    OrderShopSupportFund = SelectedOrderInfo.OrderShopSupportFund;
                }
            }
        }

        #endregion

        #region Override from BaseViewModel

        protected override void ButtonAction(string obj)
        {
            // The base class sees every action first; strings matching none of the three names
            // below do nothing more here.
            base.ButtonAction(obj);

            // 이전화면으로
            if(obj == "GotoOrderReceiveHistoryList")
            {
                RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveHistoryMainVM));
                return;
            }

            // 재전송
            if (obj == "ReReceive")
            {
                // Writes the current menu total into the order before it is copied, so the re-sent
                // order carries that cost.
                SelectedOrderInfo.OrderFoodCost = TotalMenuPrice;

                try
                {
                    // 재전송 오더를 만듭니다.
                    var newOrderInfo = SelectedOrderInfo.ReReceiveCopy();

                    // 배달비를 측정합니다.
                    newOrderInfo = BrideVexCore.Instance.GetDeliveryCharge(newOrderInfo);

                    // 신규 오더 선택 초기화
                    foreach (var item in BrideVexCore.Instance.OrderReceiveList)
                    {
                        // Unchecks every queued order so the new copy ends up as the only checked
                        // one.
                        item.IsChecked = false;
                    }

                    newOrderInfo.IsChecked = true;

                    // A cancelled source order keeps the delivery time given by ReReceiveCopy;
                    // other states take the earliest shop pickup time in the core's traffic data.
                    if (SelectedOrderInfo.OrderState != OrderState.Cancel)
                    {
                        // 전송요청시간 있으면 가장 빠른 픽업요청시간으로 셋팅한다.
                        newOrderInfo.OrderDeliveryTime = BrideVexCore.Instance.DeliveryCallTrafficData.ShopPickupRequestTimeItemList.Min(item => item.ShopPickupRequestTime);
                    }

                    // The copy is added only after the delivery charge call succeeds; any
                    // exception above skips the add and the navigation.
                    BrideVexCore.Instance.OrderReceiveList.Add(new OrderInfo(newOrderInfo));
                    RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveMainVM));
                }
                catch (RestApiException e)
                {
                    Logger.Error("배달료 측정 조회 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                    IsInputMap = false;
                    RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "배달료 측정 조회 오류");
                }
                catch (Exception e)
                {
                    Logger.Error("배달료 측정 조회 오류 Message : {0}", e.ToString());
                    IsInputMap = false;
                    RequestMainWindowVM.RequestShowMessageBox(this, QualaTix.ViewModels.Properties.Resources.SystemErrorMessage, "배달료 측정 조회 오류");
                }

                return;
            }

            // 인쇄
            if (obj == "OrderPrint")
            {
                BrideVexCore.Instance.PrintOrderReceipt(SelectedOrderInfo, QualaTix.ViewModels.Properties.Settings.Default.OriginText, QualaTix.ViewModels.Properties.Settings.Default.IsUseMenu);
                return;
            }
        }

        #endregion

    }
}
