using System;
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
    /// Common part of the order screens (entry, live order detail, past order detail): the order
    /// shown, its menu total and support fund, the pickup time choices, the map, and the checks
    /// and charge lookup done before an order is sent.
    /// </summary>
    public class OrderReceiveAndInfoCommomVM : BaseViewModel
    {
        #region Variable

        bool _IsEditMode;
        bool _IsOrderHistory;
        bool _IsDestinationTelNoFocus;
        bool _IsAddressFocus;
        bool _IsAddressSubFocus;
        bool _IsInputMap;
        bool _IsInputDestination;
        bool _IsShowDelayTime;
        int _OrderShopSupportFund;
        string _MapUrl;
        string _ExecuteScript;

        OrderInfo _SelectedOrderInfo;
        MenuInfo _SelectedOrderMenuInfo;

        ObservableCollection<ShopPickupRequestTimeItem> _ShopPickupRequestTimeItemList;

        MenuCategory _SelectedCategory;
        MenuInfo _SelectedMenuInfo;
        ObservableCollection<MenuCategory> _MenuCategoryList;
        ObservableCollection<MenuInfo> _MenuInfoList;

        ICommand _TextBoxCommand;
        ICommand _CategoryClickCommand;
        ICommand _MenuClickCommand;

        #endregion

        /// <summary>
        /// While false, a change of OrderShopSupportFund is not sent for a new delivery charge.
        /// </summary>
        protected bool _isUpdateDeliveryCharge;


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

                // The map and the destination input share one area, so only one is shown.
                if (value && _IsInputDestination) IsInputDestination = false;
            }
        }

        /// <summary>
        /// 도착지 입력창이 보이는지 여부
        /// </summary>
        public bool IsInputDestination
        {
            get { return _IsInputDestination; }
            set
            {
                _IsInputDestination = value;
                OnPropertyChanged("IsInputDestination");

                if (value && _IsInputMap) IsInputMap = false;
            }
        }

        /// <summary>    
        /// 배달예정시간 노츨 여부
        /// </summary>    
        public bool IsShowDelayTime
        {
            get { return _IsShowDelayTime; }
            set
            {
                _IsShowDelayTime = value;
                OnPropertyChanged("IsShowDelayTime");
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

                // Once the order is loaded, a new support fund is put on the order and the
                // delivery charge asked for again.
                if (_isUpdateDeliveryCharge && SelectedOrderInfo != null)
                {
                    SelectedOrderInfo.OrderShopSupportFund = value;
                    GetDeliveryCharge(SelectedOrderInfo);
                }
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
                OnPropertyChanged("ShowShopAddress");
                OnPropertyChanged("ShowAddress");
                OnPropertyChanged("OrderFoodCost");
                OnPropertyChanged("IsShowOrderMenuList");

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

        /// <summary>
        /// 입력창 Enter: "SearchCustomer" (the phone number) looks the customer up.
        /// </summary>
        public ICommand TextBoxCommand => _TextBoxCommand ?? (_TextBoxCommand = new RelayCommand<string>(TextBoxCommandAction));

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
        /// 메뉴 입력: the shop's categories, the dishes of the chosen one, and the dish last clicked.
        /// </summary>
        public ObservableCollection<MenuCategory> MenuCategoryList
        {
            get { return _MenuCategoryList; }
            set
            {
                _MenuCategoryList = value;
                OnPropertyChanged("MenuCategoryList");
            }
        }

        public MenuCategory SelectedCategory
        {
            get { return _SelectedCategory; }
            set
            {
                _SelectedCategory = value;
                OnPropertyChanged("SelectedCategory");
            }
        }

        public ObservableCollection<MenuInfo> MenuInfoList
        {
            get { return _MenuInfoList; }
            set
            {
                _MenuInfoList = value;
                OnPropertyChanged("MenuInfoList");
            }
        }

        public MenuInfo SelectedMenuInfo
        {
            get { return _SelectedMenuInfo; }
            set
            {
                _SelectedMenuInfo = value;
                OnPropertyChanged("SelectedMenuInfo");
            }
        }

        /// <summary>
        /// 카테고리 클릭: lists that category's dishes.
        /// </summary>
        public ICommand CategoryClickCommand => _CategoryClickCommand ?? (_CategoryClickCommand = new RelayCommand<MenuCategory>(GetMenuList));

        /// <summary>
        /// 메뉴 클릭: puts the dish on the order (through the option window when it has option groups).
        /// </summary>
        public ICommand MenuClickCommand => _MenuClickCommand ?? (_MenuClickCommand = new RelayCommand<MenuInfo>(AddOrderMenu));

        #endregion

        #region Constructor

        public OrderReceiveAndInfoCommomVM()
        {
            // The map page path is appended to the configured base URL once, at construction.
            MapUrl = Settings.Default.MapUrl + "/locate";

            // Filled here as well, so an order can be selected before the first initialisation.
            ShopPickupRequestTimeItemList = new ObservableCollection<ShopPickupRequestTimeItem>(DeliveryCallTrafficData.ShopPickupRequestTimeItemList);
        }

        #endregion

        #region Override from BaseViewModel

        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            // Must run before SelectedOrderInfo is assigned, because the setter reads and
            // may add to this list; it is a copy, so adding the order's time does not alter the
            // shared traffic data list.
            ShopPickupRequestTimeItemList = new ObservableCollection<ShopPickupRequestTimeItem>(DeliveryCallTrafficData.ShopPickupRequestTimeItemList);

            GetMenuCategory();
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "SearchAddress" && SelectedOrderInfo != null)
            {
                SearchDestinationAddress();
            }

            if (obj == "OrderMemo" && SelectedOrderInfo != null)
            {
                // The memo window lists the delivery or the takeout memos and hands the pick back
                // through DeliveryMemo; closing it hands back nothing.
                BrideVexCore.Instance.IsDeliveryMemo = SelectedOrderInfo.OrderWorkType != OrderWorkType.Takeout;
                BrideVexCore.Instance.DeliveryMemo = null;
                WindowManager.RequestShowWindow(typeof(OrderMemoWindowVM), typeof(MainWindowVM), true);
                if (!string.IsNullOrEmpty(BrideVexCore.Instance.DeliveryMemo))
                {
                    SelectedOrderInfo.OrderDeliveryMemo = BrideVexCore.Instance.DeliveryMemo;
                    OnPropertyChanged(nameof(SelectedOrderInfo));
                }
            }

            if (obj == "AddCustomMenu" && SelectedOrderInfo != null)
            {
                // The dialog hands its line back through AddedMenuInfo, left null on Cancel.
                WindowManager.RequestShowWindow(typeof(AddCustomMenuWindowVM), typeof(MainWindowVM), true);
                if (BrideVexCore.Instance.AddedMenuInfo != null)
                {
                    SelectedOrderInfo.OrderMenu.Add(BrideVexCore.Instance.AddedMenuInfo);
                    OrderMenuChanged();
                }
            }

            if ((obj == "MenuCount" || obj == "MenuDiscount") && SelectedOrderInfo != null && SelectedOrderMenuInfo != null)
            {
                // Both dialogs edit a copy of EditingMenuInfo and put the copy back there on Edit only.
                BrideVexCore.Instance.EditingMenuInfo = SelectedOrderMenuInfo;
                WindowManager.RequestShowWindow(obj == "MenuCount" ? typeof(MenuCountSettingWindowVM) : typeof(MenuDiscountWindowVM), typeof(MainWindowVM), true);
                var index = SelectedOrderInfo.OrderMenu.IndexOf(SelectedOrderMenuInfo);
                if (BrideVexCore.Instance.EditingMenuInfo != null && index >= 0)
                {
                    SelectedOrderInfo.OrderMenu[index] = BrideVexCore.Instance.EditingMenuInfo;
                    SelectedOrderMenuInfo = BrideVexCore.Instance.EditingMenuInfo;
                    OrderMenuChanged();
                }
            }

            if (obj == "ShopSupportFund" && SelectedOrderInfo != null)
            {
                // The dialog writes the amount on EditingOrderInfo on Edit; the setter then asks
                // for the delivery charge again.
                BrideVexCore.Instance.EditingOrderInfo = SelectedOrderInfo;
                WindowManager.RequestShowWindow(typeof(ShopSupportFundWindowVM), typeof(MainWindowVM), true);
                OrderShopSupportFund = SelectedOrderInfo.OrderShopSupportFund;
            }
        }

        #endregion

        #region Menu

        /// <summary>
        /// 메뉴 카테고리 조회: the first category is chosen and its dishes listed.
        /// </summary>
        private void GetMenuCategory()
        {
            try
            {
                MenuCategoryList = BrideVexCore.Instance.GetMenuCategory();
                SelectedCategory = MenuCategoryList.FirstOrDefault();
                MenuInfoList = SelectedCategory == null ? null : BrideVexCore.Instance.GetMenuList(SelectedCategory);
            }
            catch (RestApiException e)
            {
                Logger.Error("메뉴 카테고리 조회 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "메뉴 카테고리 조회 오류");
            }
            catch (Exception e)
            {
                Logger.Error("메뉴 카테고리 조회 오류 Message : {0}", e.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "메뉴 카테고리 조회 오류");
            }
        }

        private void GetMenuList(MenuCategory menuCategory)
        {
            try
            {
                MenuInfoList = BrideVexCore.Instance.GetMenuList(menuCategory);
            }
            catch (RestApiException e)
            {
                Logger.Error("메뉴 리스트 조회 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "메뉴 리스트 조회 오류");
            }
            catch (Exception e)
            {
                Logger.Error("메뉴 리스트 조회 오류 Message : {0}", e.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "메뉴 리스트 조회 오류");
            }
        }

        /// <summary>
        /// 주문 메뉴 추가: a dish with option groups goes through the option window, which hands back
        /// the chosen options in EditingMenuInfo (null when closed without adding).
        /// </summary>
        private void AddOrderMenu(MenuInfo menuInfo)
        {
            if (SelectedOrderInfo == null || menuInfo == null) return;

            var orderMenu = new MenuInfo(menuInfo);
            if (0 < menuInfo.ShopMenuOptionGroup.Count)
            {
                BrideVexCore.Instance.EditingMenuInfo = menuInfo;
                WindowManager.RequestShowWindow(typeof(MenuOptionSelectWindowVM), typeof(MainWindowVM), true);
                orderMenu = BrideVexCore.Instance.EditingMenuInfo;
                if (orderMenu == null) return;
            }

            SelectedOrderInfo.OrderMenu.Add(orderMenu);
            OrderMenuChanged();
        }

        /// <summary>
        /// 주문 메뉴 변경 후: lines renumbered and, with menus in use, the food cost taken from the menu total.
        /// </summary>
        private void OrderMenuChanged()
        {
            SetMenuNo();
            if (Settings.Default.IsUseMenu) OrderFoodCost = TotalMenuPrice;
            OnPropertyChanged(nameof(TotalMenuPrice));
            OnPropertyChanged(nameof(SelectedOrderInfo));
        }

        #endregion

        #region Order

        private void TextBoxCommandAction(string obj)
        {
            if (obj == "SearchCustomer" && SelectedOrderInfo != null)
            {
                SetCustomerForTelNo();
            }
        }

        /// <summary>
        /// 고객 조회: a customer saved under the order's phone number gives the order its address
        /// and memo (as Core does for a phone order), and the delivery charge is asked for again.
        /// </summary>
        protected void SetCustomerForTelNo()
        {
            Customer customer;
            try
            {
                customer = BrideVexCore.Instance.GetCustomerForTelNo(SelectedOrderInfo.OrderDestinationTelNo);
            }
            catch (RestApiException e)
            {
                Logger.Error("고객 조회 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "고객 조회 오류");
                return;
            }
            catch (Exception e)
            {
                Logger.Error("고객 조회 오류 Message : {0}", e.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "고객 조회 오류");
                return;
            }
            if (customer == null) return;

            SelectedOrderInfo.OrderDestinationJibunAddress = customer.CustomerJibunAddress;
            SelectedOrderInfo.OrderDestinationJibunAddressSub = customer.CustomerJibunAddressSub;
            SelectedOrderInfo.OrderDestinationRoadAddress = customer.CustomerRoadAddress;
            SelectedOrderInfo.OrderDestinationRoadAddressSub = customer.CustomerRoadAddressSub;
            SelectedOrderInfo.OrderDestinationAddressType = customer.CustomerAddressType;
            SelectedOrderInfo.OrderDestinationAddressCode = customer.CustomerAddressCode;
            SelectedOrderInfo.OrderDestinationLat = customer.CustomerLat;
            SelectedOrderInfo.OrderDestinationLng = customer.CustomerLng;
            SelectedOrderInfo.OrderDeliveryMemo = customer.CustomerMemo;

            OnPropertyChanged(nameof(ShowAddress));
            GetDeliveryCharge(SelectedOrderInfo);
            SetMapMarker(SelectedOrderInfo);
        }

        /// <summary>
        /// 도착지 주소 검색: the address picked in the search window, with its region code, becomes
        /// the order's destination, and the delivery charge is asked for again.
        /// </summary>
        protected void SearchDestinationAddress()
        {
            var core = BrideVexCore.Instance;
            core.SearchAddressString = string.Empty;
            core.SelectedAddressInfo = null;

            // The search window is a dialog, so the choice is in place when this returns.
            WindowManager.RequestShowWindow(typeof(OrderAddressSearchWindowVM), typeof(MainWindowVM), true);
            if (core.SelectedAddressInfo == null) return;

            try
            {
                var address = core.GetAddressCode(core.SelectedAddressInfo);
                SelectedOrderInfo.OrderDestinationJibunAddress = address.AddressName;
                SelectedOrderInfo.OrderDestinationJibunAddressSub = string.Format("{0}{1} ", address.PlaceName, address.BuildingName);
                SelectedOrderInfo.OrderDestinationRoadAddress = address.RoadAddressName;
                SelectedOrderInfo.OrderDestinationAddressType = address.AddressType;
                SelectedOrderInfo.OrderDestinationAddressCode = address.AddressCode;
                SelectedOrderInfo.OrderDestinationLat = address.AddressLat;
                SelectedOrderInfo.OrderDestinationLng = address.AddressLng;
            }
            catch (RestApiException e)
            {
                Logger.Error("주소 지역 조회 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "주소 지역 조회 오류");
                return;
            }
            catch (Exception e)
            {
                Logger.Error("주소 지역 조회 오류 Message : {0}", e.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "주소 지역 조회 오류");
                return;
            }

            OnPropertyChanged(nameof(ShowAddress));
            GetDeliveryCharge(SelectedOrderInfo);
            SetMapMarker(SelectedOrderInfo);
        }

        /// <summary>
        /// 매장 주소 표시 갱신
        /// </summary>
        /// <param name="showShopAddress">표시할 매장 주소</param>
        protected void SetShowShopAddress(string showShopAddress)
        {
            Logger.Debug("매장 주소 : {0}", showShopAddress);
            OnPropertyChanged(nameof(ShowShopAddress));
        }

        /// <summary>
        /// 메뉴 번호를 1부터 차례로 매깁니다.
        /// </summary>
        protected void SetMenuNo()
        {
            var index = 1;
            foreach (var item in SelectedOrderInfo.OrderMenu)
            {
                item.No = index;
                index++;
            }
        }

        /// <summary>
        /// 배달료를 조회하여 오더에 채웁니다.
        /// </summary>
        /// <param name="orderInfo">오더정보</param>
        protected void GetDeliveryCharge(OrderInfo orderInfo)
        {
            try
            {
                BrideVexCore.Instance.GetDeliveryCharge(orderInfo);
                OnPropertyChanged(nameof(SelectedOrderInfo));
            }
            catch (RestApiException e)
            {
                Logger.Error("배달료 측정 조회 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "배달료 측정 조회 오류");
            }
            catch (Exception e)
            {
                Logger.Error("배달료 측정 조회 오류 Message : {0}", e.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "배달료 측정 조회 오류");
            }
        }

        /// <summary>
        /// 오더를 보내기 전에 필요한 값이 있는지 확인합니다. 빠진 값이 있으면 알리고 false를 돌려줍니다.
        /// </summary>
        /// <param name="orderInfo">오더정보</param>
        protected bool CheckOrderIntegrity(OrderInfo orderInfo)
        {
            if (orderInfo == null) return false;

            string message = null;

            // Delivery and quick orders go to a destination; takeout and self orders need none.
            var isDelivered = orderInfo.OrderWorkType != OrderWorkType.Takeout
                && orderInfo.OrderWorkType != OrderWorkType.Self
                && orderInfo.OrderState != OrderState.Takeout;

            if (isDelivered && string.IsNullOrEmpty(orderInfo.OrderDestinationJibunAddress) && string.IsNullOrEmpty(orderInfo.OrderDestinationRoadAddress))
                message = "도착지 주소를 입력하여 주세요.";
            else if (isDelivered && (orderInfo.OrderDestinationLat <= 0 || orderInfo.OrderDestinationLng <= 0))
                message = "도착지 위치를 지도에서 확인하여 주세요.";
            else if (orderInfo.OrderFoodCost < 0)
                message = "음식값을 확인하여 주세요.";

            if (message == null) return true;

            Logger.Info("오더 확인 : {0}", message);
            RequestMainWindowVM.RequestShowMessageBox(this, message, "오더 확인");
            return false;
        }

        #endregion

        #region InputMap

        /// <summary>    
        /// 지도 스크립트 변경
        /// </summary>    
        /// <param name="orderInfo">오더정보</param>
        protected void SetMapMarker(OrderInfo orderInfo)
        {
            // Quick orders carry their own shop coordinates; every other work type uses the
            // current shop's location. orderInfo is dereferenced here, so the null test below
            // never protects these two lines.
            var sLat = orderInfo.OrderWorkType == OrderWorkType.Quick ? orderInfo.ShopAddressLat : BrideVexCore.Instance.ShopInfo.ShopAddressLat;
            var sLng = orderInfo.OrderWorkType == OrderWorkType.Quick ? orderInfo.ShopAddressLng : BrideVexCore.Instance.ShopInfo.ShopAddressLng;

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
