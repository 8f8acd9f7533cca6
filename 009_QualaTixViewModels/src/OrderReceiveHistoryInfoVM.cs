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
    public class OrderReceiveHistoryInfoVM : BaseViewModel
    {
        #region Variable

        bool _IsEditMode;
        bool _IsOrderHistory;
        bool _IsDestinationTelNoFocus;
        bool _IsAddressFocus;
        bool _IsAddressSubFocus;
        bool _IsInputMap;
        int _OrderShopSupportFund;
        string _MapUrl;
        string _ExecuteScript;

        OrderInfo _SelectedOrderInfo;
        MenuInfo _SelectedOrderMenuInfo;

        ObservableCollection<ShopPickupRequestTimeItem> _ShopPickupRequestTimeItemList;

        #endregion

        #region Property

        public bool IsEditMode
        {
            get { return _IsEditMode; }
            set
            {
                _IsEditMode = value;
                OnPropertyChanged("IsEditMode");
            }
        }

        public bool IsOrderHistory
        {
            get { return _IsOrderHistory; }
            set
            {
                _IsOrderHistory = value;
                OnPropertyChanged("IsOrderHistory");
            }
        }

        /// <summary>    
        /// 고객 연락처에 포커스가 갔는지 여부 
        /// </summary>    
        public bool IsDestinationTelNoFocus
        {
            get { return _IsDestinationTelNoFocus; }
            set
            {
                _IsDestinationTelNoFocus = value;
                OnPropertyChanged("IsDestinationTelNoFocus");
            }
        }

        /// <summary>    
        /// 기본주소에 포커스가 갔는지 여부 
        /// </summary>    
        public bool IsAddressFocus
        {
            get { return _IsAddressFocus; }
            set
            {
                _IsAddressFocus = value;
                OnPropertyChanged("IsAddressFocus");
            }
        }

        /// <summary>    
        /// 세부주소에 포커스가 갔는지 여부 
        /// </summary>    
        public bool IsAddressSubFocus
        {
            get { return _IsAddressSubFocus; }
            set
            {
                _IsAddressSubFocus = value;
                OnPropertyChanged("IsAddressSubFocus");
            }
        }

        public bool IsInputMap
        {
            get { return _IsInputMap; }
            set
            {
                _IsInputMap = value;
                OnPropertyChanged("IsInputMap");
            }
        }

        /// <summary>    
        /// 메뉴리스트 보이는지 여부
        /// </summary>    
        public bool IsShowOrderMenuList
        {
            get
            {
                // With no order loaded, visibility follows the IsUseMenu setting; once loaded,
                // only directly linked orders show the menu list.
                if (SelectedOrderInfo == null) return QualaTix.ViewModels.Properties.Settings.Default.IsUseMenu;
                return SelectedOrderInfo.OrderLinkMethod == OrderLinkMethod.Direct;
            }
        }

        /// <summary>    
        /// 배달비 수정 가능여부
        /// </summary>    
        public bool IsOrderFoodCostEditMode
        {
            get { return false; }
        }

        /// <summary>    
        /// 배달예정시간 노츨 여부
        /// </summary>    
        public bool IsShowDelayTime
        {
            get { return false; }
        }

        public bool IsPaymentTypeAndMenuEditMode
        {
            get { return false; }
        }

        /// <summary>
        /// 메뉴금액 합계 가격
        /// </summary>
        public int TotalMenuPrice
        {
            // Sums AllPrice over every menu line; zero when no order is selected or it has no
            // lines.
            get
            {
                var result = 0;
                if (SelectedOrderInfo != null)
                {
                    foreach (var item in SelectedOrderInfo.OrderMenu)
                    {
                        result += item.AllPrice;
                    }
                }
                return result;
            }
        }

        /// <summary>    
        /// 가맹매장부담금
        /// </summary>    
        public int OrderShopSupportFund
        {
            get { return _OrderShopSupportFund; }
            set
            {
                _OrderShopSupportFund = value;
                OnPropertyChanged("OrderShopSupportFund");
            }
        }

        /// <summary>    
        /// 오더 배달요금
        /// </summary>    
        public int OrderFoodCost
        {
            // Reads without a null check, so this throws while SelectedOrderInfo is null even
            // though the setter guards against it.
            get { return SelectedOrderInfo.OrderFoodCost; }
            set
            {
                if (SelectedOrderInfo != null)
                {
                    SelectedOrderInfo.OrderFoodCost = value;
                    OnPropertyChanged("OrderFoodCost");
                }
            }
        }

        /// <summary>
        /// 지도 URL
        /// </summary>
        public string MapUrl
        {
            get { return _MapUrl; }
            set
            {
                _MapUrl = value;
                OnPropertyChanged("MapUrl");
            }
        }

        /// <summary>
        /// 지도 실행할 스크립트
        /// </summary>
        public string ExecuteScript
        {
            get { return _ExecuteScript; }
            set
            {
                _ExecuteScript = value;
                OnPropertyChanged("ExecuteScript");
            }
        }

        /// <summary>    
        /// 오더상세 매장주소와 상세주소보이기
        /// </summary>    
        public string ShowShopAddress
        {
            get { return SelectedOrderInfo.ShowShopAddress; }
            // The setter discards the value and only raises a change for SelectedOrderInfo; the
            // text always comes from the order.
            set { OnPropertyChanged("SelectedOrderInfo"); }
        }

        /// <summary>
        /// 오더상세 배달목적지주소와 상세주소보이기
        /// </summary>    
        public string ShowAddress
        {
            get { return SelectedOrderInfo.ShowAddress; }
            set { OnPropertyChanged("SelectedOrderInfo"); }
        }

        /// <summary>    
        /// 오더상세
        /// </summary>    
        public OrderInfo SelectedOrderInfo
        {
            get { return _SelectedOrderInfo; }
            set
            {
                _SelectedOrderInfo = value;
                OnPropertyChanged("SelectedOrderInfo");
                OnPropertyChanged("ShowAddress");
                OnPropertyChanged("OrderFoodCost");

                if (value != null)
                {
                    // Adds the order's own delivery time as a checked choice only when no existing
                    // item has that exact time, so a loaded order never produces a duplicate
                    // entry.
                    if (ShopPickupRequestTimeItemList.FirstOrDefault(item => item.ShopPickupRequestTime == value.OrderDeliveryTime) == null)
                    {
                        ShopPickupRequestTimeItemList.Add(new ShopPickupRequestTimeItem { ShopPickupRequestTime = value.OrderDeliveryTime, IsChecked = true });

                        // Replaces the collection with a sorted copy instead of sorting in place,
                        // so bindings see one change notification and the list stays ordered by
                        // pickup time, e.g. 10, 20 plus 15 becomes 10, 15, 20.
                        ShopPickupRequestTimeItemList = new ObservableCollection<ShopPickupRequestTimeItem>(ShopPickupRequestTimeItemList.OrderBy(item => item.ShopPickupRequestTime));
                    }
                }
            }
        }

        /// <summary>    
        /// 배달망요금체계
        /// </summary>    
        public DeliveryCallTrafficData DeliveryCallTrafficData
        {
            get { return BrideVexCore.Instance.DeliveryCallTrafficData; }
        }

        /// <summary>    
        /// 픽업요청시간체크여부 항목
        /// </summary>    
        public ObservableCollection<ShopPickupRequestTimeItem> ShopPickupRequestTimeItemList
        {
            get { return _ShopPickupRequestTimeItemList; }
            set
            {
                _ShopPickupRequestTimeItemList = value;
                OnPropertyChanged("ShopPickupRequestTimeItemList");
            }
        }

        public bool IsOrderFoodCostFocus { get; set; }

        public bool IsOrderDeliveryMemoFocus { get; set; }

        /// <summary>    
        /// 선택된 오더의 메뉴 정보
        /// </summary>    
        public MenuInfo SelectedOrderMenuInfo
        {
            get { return _SelectedOrderMenuInfo; }
            set
            {
                _SelectedOrderMenuInfo = value;
                OnPropertyChanged("SelectedOrderMenuInfo");
            }
        }

        /// <summary>    
        /// 배달예정시간
        /// </summary>    
        public ObservableCollection<ComboBoxItemData<int>> DeliveryTimeItems
        {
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
            // The map page path is appended to the configured base URL once, at construction.
            MapUrl = Settings.Default.MapUrl + "/locate";
        }

        #endregion

        #region Override from BaseViewModel

        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            // Must run before SelectedOrderInfo is assigned below, because the setter reads and
            // may add to this list; it is a copy, so adding the order's time does not alter the
            // shared traffic data list.
            ShopPickupRequestTimeItemList = new ObservableCollection<ShopPickupRequestTimeItem>(DeliveryCallTrafficData.ShopPickupRequestTimeItemList);

            IsEditMode = false;
            IsInputMap = true;

            if (BrideVexCore.Instance.EditingOrderInfo != null)
            {
                try
                {
                    // The detail fetched from the server is wrapped in a new OrderInfo, so
                    // numbering the menu lines below does not touch the editing order held by the
                    // core.
                    SelectedOrderInfo = new OrderInfo(BrideVexCore.Instance.GetOrderDetail(BrideVexCore.Instance.EditingOrderInfo));

                    // Menu lines are numbered from 1 in their loaded order, e.g. three lines get
                    // 1, 2 and 3.
                    var index = 1;
                    foreach (var item in SelectedOrderInfo.OrderMenu)
                    {
                        item.No = index;
                        index++;
                    }

                    // Complete, NotNet and Cancel mark the order as history; IsOrderHistory is
                    // only ever set to true here, never cleared.
                    if (SelectedOrderInfo.OrderState == OrderState.Complete
                        || SelectedOrderInfo.OrderState == OrderState.NotNet
                        || SelectedOrderInfo.OrderState == OrderState.Cancel)
                    {
                        IsOrderHistory = true;
                    }

                    // TotalMenuPrice is computed on read and has no setter, so the view must be
                    // told to reread it once the menu is loaded.
                    OnPropertyChanged("TotalMenuPrice");

                    SetMapMarker(SelectedOrderInfo);
                }
                catch (RestApiException e)
                {
                    Logger.Error("오더상세 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                    // Any load failure hides the map and shows the error; with RestApiException
                    // the server message is shown, otherwise a generic system message.
                    IsInputMap = false;
                    RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "오더상세 조회 오류");
                }
                catch (Exception e)
                {
                    Logger.Error("오더상세 조회 오류 : {0}", e.ToString());
                    IsInputMap = false;
                    RequestMainWindowVM.RequestShowMessageBox(this, QualaTix.ViewModels.Properties.Resources.SystemErrorMessage, "오더상세 조회 오류");
                }

                // After a failed load SelectedOrderInfo is still whatever was set before, possibly
                // null, so the support fund is copied only when an order exists.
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
                // Overwrites the order's food cost with the menu total before copying, so the
                // resent order carries the summed line prices; this also changes the displayed
                // order even if the charge lookup fails.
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
                        item.IsChecked = false;
                    }

                    newOrderInfo.IsChecked = true;

                    if (SelectedOrderInfo.OrderState != OrderState.Edit)
                    {
                        // 전송요청시간 있으면 가장 빠른 픽업요청시간으로 셋팅한다.
                        newOrderInfo.OrderDeliveryTime = BrideVexCore.Instance.DeliveryCallTrafficData.ShopPickupRequestTimeItemList.Min(item => item.ShopPickupRequestTime);
                    }

                    // The order is added and the screen switched only after the charge lookup
                    // succeeds; on any exception the receive list is left as it was, though
                    // earlier checkboxes are already cleared.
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

        #region InputMap

        /// <summary>    
        /// 지도 스크립트 변경
        /// </summary>    
        /// <param name="orderInfo">오더정보</param>
        private void SetMapMarker(OrderInfo orderInfo)
        {
            // Reservation orders carry their own shop coordinates; every other work type uses the
            // current shop's location. orderInfo is dereferenced here, so the null test below
            // never protects these two lines.
            var sLat = orderInfo.OrderWorkType == OrderWorkType.Reservation ? orderInfo.ShopAddressLat : BrideVexCore.Instance.ShopInfo.ShopAddressLat;
            var sLng = orderInfo.OrderWorkType == OrderWorkType.Reservation ? orderInfo.ShopAddressLng : BrideVexCore.Instance.ShopInfo.ShopAddressLng;

            Logger.Debug("setMarker");

            string executeString = string.Empty;
            // The destination marker is drawn only when both coordinates are strictly positive;
            // zero or negative values fall back to a single shop marker centred on the map.
            if (orderInfo != null && 0 < orderInfo.OrderDestinationLat && 0 < orderInfo.OrderDestinationLng)
            {
                executeString = string.Format("clearAll();setMarker('S', '{0}', '{1}');setMarker('E', '{2}', '{3}');",
                                                sLat,
                                                sLng,
                                                orderInfo.OrderDestinationLat,
                                                orderInfo.OrderDestinationLng);
            }
            else
            {
                executeString = string.Format("clearAll();setMarker('S', '{0}', '{1}');setCenter('{0}', '{1}');",
                                                sLat,
                                                sLng);
            }

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // 지도 호출 시 해당 문구가 없으면 Interop.SHDocVw.WebBrowser.DocumentCompleted Event가 발생 하지 않습니다.
                ExecuteScript = executeString + (_isMapUrlFlag ? "" : " ");
            });
            // Toggled after the task is started, so the task may read either value; the string
            // still alternates only across successive calls, not within one.
            _isMapUrlFlag = !_isMapUrlFlag;
        }

        bool _isMapUrlFlag;

        #endregion
    }
}
