/*
 * Drives a window for receiving orders as a grouped delivery, around the order currently held in
 * BrideVexCore.Instance.EditingOrderInfo. Initialization loads the orders that can join that
 * order's group, pre-checks those already in its group and sends all of them to the map as one
 * script call. Each later check toggle passes through OrderInfoAction, which applies the shop's
 * manual-grouping limit, sends that one order to the map and recalculates the fees. The fee
 * properties are always rebuilt together by UpdateGroupDeliveryCharge from the checked orders. The
 * "ReceiveGroupOrder" button gets a delivery time and registers the checked orders as a group,
 * then closes the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    ///  묶음배송 오더 접수
    /// </summary>
    public class OrderGroupReceiveWindowVM : BaseViewModel
    {
        private int _GroupTotalDeliveryCharge;
        /// <summary>
        /// 묶음 오더의 총 배달료
        /// </summary>
        public int GroupTotalDeliveryCharge
        {
            get { return _GroupTotalDeliveryCharge; }
            // Each fee setter raises its own change notification; only UpdateGroupDeliveryCharge
            // assigns these values in this class.
            set { _GroupTotalDeliveryCharge = value; OnPropertyChanged("GroupTotalDeliveryCharge"); }
        }

        private int _GroupTotalDiscountChargeAmount;
        /// <summary>
        /// 묶음 오더의 할인금액
        /// </summary>
        public int GroupTotalDiscountChargeAmount
        {
            get { return _GroupTotalDiscountChargeAmount; }
            set { _GroupTotalDiscountChargeAmount = value; OnPropertyChanged("GroupTotalDiscountChargeAmount"); }
        }

        private int _GroupDeliveryCharge;
        /// <summary>
        /// 묶음 오더의 최종 배달료
        /// </summary>
        public int GroupDeliveryCharge
        {
            get { return _GroupDeliveryCharge; }
            set { _GroupDeliveryCharge = value; OnPropertyChanged("GroupDeliveryCharge"); }
        }

        /// <summary>
        /// 메뉴표시여부
        /// </summary>
        public bool IsUseMenu
        {
            get { return Settings.Default.IsUseMenu; }
            // The getter reads the stored setting, and the setter ignores the given value and only
            // raises a change notification.
            set { OnPropertyChanged("IsUseMenu"); }
        }

        private string _MapUrl;
        /// <summary>
        /// 지도 Url
        /// </summary>
        public string MapUrl
        {
            get { return _MapUrl; }
            set { _MapUrl = value; OnPropertyChanged("MapUrl"); }
        }

        private string _ExecuteScript;
        /// <summary>
        /// 실행 스크립트
        /// </summary>
        public string ExecuteScript
        {
            get { return _ExecuteScript; }
            set { _ExecuteScript = value; OnPropertyChanged("ExecuteScript"); }
        }

        private OrderInfo _OrderInfo;
        /// <summary>
        /// 주문정보
        /// </summary>
        public OrderInfo OrderInfo
        {
            get { return _OrderInfo; }
            set { _OrderInfo = value; OnPropertyChanged("OrderInfo"); }
        }

        private ICommand _OrderInfoCommand;
        /// <summary>
        /// 접수등록 커맨드
        /// </summary>
        public ICommand OrderInfoCommand
        {
            get
            {
                if (_OrderInfoCommand == null)
                {
                    // Created once on first access; the command parameter, the order whose check
                    // changed, is handed to OrderInfoAction.
                    _OrderInfoCommand = new RelayCommand<OrderInfo>((obj) => OrderInfoAction(obj));
                }
                return _OrderInfoCommand;
            }
        }

        private ObservableCollection<OrderInfo> _GroupOrderList;
        /// <summary>
        /// 주문정보
        /// </summary>
        public ObservableCollection<OrderInfo> GroupOrderList
        {
            get { return _GroupOrderList; }
            set { _GroupOrderList = value; OnPropertyChanged("GroupOrderList"); }
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public OrderGroupReceiveWindowVM()
        {
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public override void AcyncInitializeData()
        {
            // Base initialization runs before the list is loaded.
            base.AcyncInitializeData();

            // The group map page is reached by appending "/group" to the configured map address.
            MapUrl = Settings.Default.MapUrl + @"/group";

            try
            {
                #region [-- 묶음배송 가능 목록 조회 --]
                // The list is fetched by the group index of the order being edited; any failure
                // below shows a message, closes the window and skips the rest of initialization.
                GroupOrderList = BrideVexCore.Instance.GetGroupAbleOrderList(BrideVexCore.Instance.EditingOrderInfo.OrderGroupIdx);
                #endregion
            }
            #region 예외처리
            catch (RestApiException ex)
            {
                Logger.Error("묶음배송 가능 목록 조회 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "묶음배송 가능 목록 조회 오류");
                WindowClose();
                return;
            }
            catch (Exception ex)
            {
                Logger.Error("묶음배송 가능 목록 조회 오류 Message : {0}", ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "묶음배송 가능 목록 조회 오류");
                WindowClose();
                return;
            }
            #endregion

            #region 오류 검사
            // An empty result is treated as an error and closes the window before any order is
            // looked up.
            if (GroupOrderList.Count < 1)
            {
                RequestMainWindowVM.RequestShowMessageBox(this, "묶음 오더 정보를 찾을 수 없습니다.", "묶음배송 가능 목록 조회 오류");
                WindowClose();
                return;
            }

            // The order being edited must be in the fetched list; it becomes OrderInfo, the order
            // whose group index the rest of the class compares against.
            OrderInfo = GroupOrderList.FirstOrDefault(item => item.OrderIdx == BrideVexCore.Instance.EditingOrderInfo.OrderIdx);
            if (OrderInfo == null)
            {
                RequestMainWindowVM.RequestShowMessageBox(this, "묶음 오더 정보를 찾을 수 없습니다.", "묶음배송 가능 목록 조회 오류");
                WindowClose();
                return;
            }
            #endregion

            #region [-- 선택 내용 설정 --]
            // Every order sharing that group index is pre-checked, including OrderInfo itself.
            foreach (var item in GroupOrderList.Where(item => item.OrderGroupIdx == OrderInfo.OrderGroupIdx))
            {
                item.IsChecked = true;
            }
            // False sorts before true, so unchecked orders come first, and the map array below is
            // built in that order.
            GroupOrderList = new ObservableCollection<OrderInfo>(GroupOrderList.OrderBy(item => item.IsChecked));
            #endregion

            #region [-- 지도 스크립트 실행 --]
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            // Each element repeats the shop coordinates alongside the order's own destination,
            // state in upper case and a "Y"/"N" checked flag.
            foreach (OrderInfo item in GroupOrderList)
            {
                sb.Append("{");
                sb.Append(string.Format("\"shopAddressLat\":{0},", ShopInfo.ShopAddressLat));
                sb.Append(string.Format("\"shopAddressLng\":{0},", ShopInfo.ShopAddressLng));
                sb.Append(string.Format("\"orderIdx\":\"{0}\",", item.OrderIdx));
                sb.Append(string.Format("\"orderState\":\"{0}\",", item.OrderState.ToString().ToUpper()));
                sb.Append(string.Format("\"orderDestinationLat\":{0},", item.OrderDestinationLat));
                sb.Append(string.Format("\"orderDestinationLng\":{0},", item.OrderDestinationLng));
                sb.Append(string.Format("\"checked\":\"{0}\"", item.IsChecked ? "Y" : "N"));
                sb.Append("},");
            }
            // Drops the comma left after the last element; with two orders "[{..},{..}," becomes
            // "[{..},{..}" before the closing bracket is added.
            if (0 < GroupOrderList.Count)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("]");

            // The whole array is passed as the argument of setOrderAddByAll, and setting
            // ExecuteScript raises its change notification.
            ExecuteScript = string.Format(@"setOrderAddByAll({0})", sb);

            // Fees are computed from the check marks, which the reorder on the next line does not
            // change.
            UpdateGroupDeliveryCharge();
            // Re-sorted so checked orders come first in the shown list.
            GroupOrderList = new ObservableCollection<OrderInfo>(GroupOrderList.OrderByDescending(item => item.IsChecked));
            #endregion
        }

        /// <summary>
        /// 주문정보 액션
        /// </summary>
        private void OrderInfoAction(OrderInfo orderInfo)
        {
            // Runs for each check toggle sent through OrderInfoCommand.
            Logger.Debug("OrderInfoAction : {0}", orderInfo);

            #region [-- 오더 체크 내용 설정 --]
            if (orderInfo == null)
            {
                return;
            }

            // Counts checked orders outside OrderInfo's original group and compares with the
            // shop's manual limit; with a limit of 2, a third checked outside order gives 3 > 2,
            // so the toggled order is unchecked and an alert is shown.
            if (ShopInfo.Authorities.OrderGroupManualCount < GroupOrderList.Where(item => item.IsChecked && item.OrderGroupIdx != OrderInfo.OrderGroupIdx).Count())
            {
                orderInfo.IsChecked = false;

                // A limit of 0 gets its own message, since then an order outside the group is
                // refused as soon as one is checked.
                if (ShopInfo.Authorities.OrderGroupManualCount != 0)
                {
                    BrideVexCore.Instance.AlertMessage = string.Format("수동묶음 가능한 오더는\r\n{0}개 까지 입니다.", ShopInfo.Authorities.OrderGroupManualCount);
                }
                else
                {
                    BrideVexCore.Instance.AlertMessage = "수동묶음 오더를 추가할 수 없습니다.";
                }
                WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(OrderGroupReceiveWindowVM), true);
                // Returning here skips both the map update and the fee recalculation.
                return;
            }
            #endregion

            #region [-- 지도 스크립트 실행 --]
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(string.Format("\"shopAddressLat\":{0},", ShopInfo.ShopAddressLat));
            sb.Append(string.Format("\"shopAddressLng\":{0},", ShopInfo.ShopAddressLng));
            sb.Append(string.Format("\"orderIdx\":\"{0}\",", orderInfo.OrderIdx));
            sb.Append(string.Format("\"orderState\":\"{0}\",", orderInfo.OrderState.ToString().ToUpper()));
            sb.Append(string.Format("\"orderDestinationLat\":{0},", orderInfo.OrderDestinationLat));
            sb.Append(string.Format("\"orderDestinationLng\":{0},", orderInfo.OrderDestinationLng));
            sb.Append(string.Format("\"checked\":\"{0}\"", orderInfo.IsChecked ? "Y" : "N"));
            sb.Append("}");

            // Only the toggled order is sent, through setOrderAddByIdx, with the same fields as
            // one element of the initial array.
            ExecuteScript = string.Format(@"setOrderAddByIdx({0})", sb);
            #endregion

            // Fees follow the new check state of the whole list.
            UpdateGroupDeliveryCharge();
        }

        /// <summary>
        /// 버튼 액션
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            // The base class handles the button first; only "ReceiveGroupOrder" is handled further
            // here.
            base.ButtonAction(obj);

            #region [-- 묶음 배송 오더 등록 버튼 --]
            if (obj == "ReceiveGroupOrder")
            {
                #region 예외처리
                List<OrderInfo> orderList = GroupOrderList.Where(item => item.IsChecked == true).ToList();
                // A group needs at least two checked orders; one or none shows an alert and stops.
                if (orderList == null || orderList.Count <= 1)
                {
                    BrideVexCore.Instance.AlertMessage = "2개 이상의 오더를 선택하여 주세요.";
                    WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(OrderGroupReceiveWindowVM), true);
                    return;
                }
                #endregion

                if (Settings.Default.IsUseOneClickReceive)
                {
                    // With one-click receive the delivery time is copied from the order being
                    // edited and no time window is requested.
                    OrderInfo.OrderDeliveryTime = BrideVexCore.Instance.EditingOrderInfo.OrderDeliveryTime;
                }
                else
                {
                    // -1 marks the time as not chosen; registration below runs only if
                    // OrderDeliveryTime is 0 or more once the time window request returns.
                    OrderInfo.OrderDeliveryTime = -1;

                    // EditingOrderInfo is pointed at this OrderInfo before the delivery-time
                    // window is requested.
                    BrideVexCore.Instance.EditingOrderInfo = OrderInfo;
                    WindowManager.RequestShowWindow(typeof(OrderGroupDeliveryTimeWindowVM), typeof(OrderGroupReceiveWindowVM), true);
                }

                if(0 <= OrderInfo.OrderDeliveryTime)
                {
                    #region [-- 묶음배송 등록 시도 --]
                    try
                    {
                        // Registers the leading order together with all checked orders, which
                        // include the leading order itself.
                        BrideVexCore.Instance.RegisterGroupOrder(OrderInfo, orderList);
                    }
                    #region 예외처리
                    catch (RestApiException ex)
                    {
                        Logger.Error("묶음배송 등록 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);

                        BrideVexCore.Instance.AlertMessage = ex.Message;
                        WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(OrderGroupReceiveWindowVM), true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("묶음배송 등록 오류 Message : {0}", ex.Message);

                        BrideVexCore.Instance.AlertMessage = Resources.SystemErrorMessage;
                        WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(OrderGroupReceiveWindowVM), true);
                    }
                    #endregion
                    // The window closes after a registration attempt whether it succeeded or
                    // raised an exception.
                    WindowClose();
                    #endregion
                }
            }
            #endregion 
        }

        /// <summary>
        /// 묶음배송 배달료 업데이트
        /// </summary>
        private void UpdateGroupDeliveryCharge()
        {
            #region [-- 총 배달료 반영 --]
            // The total is the sum of DeliveryCharge over checked orders; orders of 3000, 4000 and
            // 5000 give 12000.
            GroupTotalDeliveryCharge = GroupOrderList.Where(item => item.IsChecked).Sum(item => item.DeliveryCharge);
            #endregion

            #region [-- 할인 배달료 반영 --]
            if(ShopInfo.Authorities.OrderGroupDiscountChargeUnit == ChargeUnit.P)
            {   // 비율
                // With the percent unit, OrderGroupDiscountChargeAmount is taken as a
                // percentage of the total fee. Example: a total of 12000 at 10 gives 1200, and the
                // cast cuts off any fraction.
                GroupTotalDiscountChargeAmount = (int)(GroupTotalDeliveryCharge * ShopInfo.Authorities.OrderGroupDiscountChargeAmount * 0.01);
            }
            else
            {   // 금액
                // With the won unit, the amount is a flat sum per checked order.
                // Example: 3 checked orders at 500 give 1500.
                GroupTotalDiscountChargeAmount = GroupOrderList.Where(item => item.IsChecked).Count() * ShopInfo.Authorities.OrderGroupDiscountChargeAmount;
            }

            // A Discount charge type turns the amount negative, so the sum below lowers the final
            // fee. Any other type raises it.
            GroupTotalDiscountChargeAmount = GroupTotalDiscountChargeAmount * (ShopInfo.Authorities.OrderGroupDeliveryChargeType == ChargeType.Discount ? -1 : 1);
            #endregion

            #region [-- 최종 배달료 반영 --]
            // With ChargeType.None the discount is still worked out and shown, but the final fee
            // ignores it.
            if (ShopInfo.Authorities.OrderGroupDeliveryChargeType == ChargeType.None)
            {
                // With no charge type the final fee equals the total.
                GroupDeliveryCharge = GroupTotalDeliveryCharge;
            }
            else
            {
                // With a Discount type the amount is already negative; 12000 at 10 percent gives
                // -1200 and a final fee of 10800.
                GroupDeliveryCharge = GroupTotalDeliveryCharge + GroupTotalDiscountChargeAmount;
            }
            #endregion
        }
    }
}
