/*
 * View model for the order-receive screen, which keeps a list of pending orders taken from
 * BrideVexCore and tracks one selected order, normally the only checked one. AcyncInitializeData
 * assigns that list, so it must run before the commands or ButtonAction use it; it either starts a
 * fresh order numbered 1 or renumbers and reselects the orders already there. ButtonAction sets
 * the work type or state on the selected order and passes it to RegisterOrder, which sends it to
 * BrideVexCore and drops it from the list once it is registered. After any add, removal or
 * registration, OrderReceiveListCountCheck switches to the order list screen when nothing is left,
 * or checks and maps the first order when none is checked. The constructor subscribes to the
 * core's receive-forbid event and Dispose unsubscribes.
 */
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
    public class OrderReceiveMainVM : OrderReceiveAndInfoCommomVM
    {
        #region 프로퍼티 입니다.

        /// <summary>
        /// Backing field for IsUseTakeOut; the setter raises PropertyChanged on every assignment,
        /// even when the value is the same, as do the setters of IsUseSelf, IsShopReceiveCallForbid
        /// and OrderReceiveList.
        /// </summary>
        private bool _IsUseTakeOut;
        /// <summary>
        /// 포장 버튼을 사용할 지 상태를 가져오거나 바꾸는 프로퍼티 입니다.
        /// </summary>
        public bool IsUseTakeOut
        {
            get { return _IsUseTakeOut; }
            set
            {
                _IsUseTakeOut = value;
                OnPropertyChanged("IsUseTakeOut");
            }
        }

        private bool _IsUseSelf;
        /// <summary>
        /// 자체배달 버튼을 사용할 지 상태를 가져오거나 바꾸는 프로퍼티 입니다.
        /// </summary>
        public bool IsUseSelf
        {
            get { return _IsUseSelf; }
            set
            {
                _IsUseSelf = value;
                OnPropertyChanged("IsUseSelf");
            }
        }

        private bool _IsShopReceiveCallForbid;
        /// <summary>
        /// 주문 접수 불가 여부 상태를 가져오거나 바꾸는 프로퍼티 입니다.
        /// </summary>
        public bool IsShopReceiveCallForbid
        {
            get { return _IsShopReceiveCallForbid; }
            set
            {
                _IsShopReceiveCallForbid = value;
                OnPropertyChanged("IsShopReceiveCallForbid");
            }
        }

        private ObservableCollection<OrderInfo> _OrderReceiveList;
        /// <summary>
        /// 주문 정보를 가져오거나 바꾸는 프로퍼티 입니다.
        /// </summary>
        public ObservableCollection<OrderInfo> OrderReceiveList
        {
            get { return _OrderReceiveList; }
            set
            {
                _OrderReceiveList = value;
                OnPropertyChanged("OrderReceiveList");
            }
        }

        private ICommand _ClickOrderReceiveCommand;
        /// <summary>
        /// Order 버튼을 클릭했을 때 동작하는 Command를 가져오거나 바꾸는 프로퍼티 입니다.
        /// </summary>
        public ICommand ClickOrderReceiveCommand
        {
            get
            {
                // The command is built on first read and cached, so every later read returns the
                // same instance.
                if (_ClickOrderReceiveCommand == null)
                {
                    _ClickOrderReceiveCommand = new RelayCommand<OrderInfo>((obj) =>
                    {
                        ClickOrderReceiveAction(obj);
                    });
                }
                return _ClickOrderReceiveCommand;
            }
        }

        private ICommand _RemoveOrderReceiveCommand;
        /// <summary>
        /// Order 를 삭제하는 Command를 가져오거나 바꾸는 프로퍼티 입니다.
        /// </summary>
        public ICommand RemoveOrderReceiveCommand
        {
            get
            {
                // Built lazily and cached like ClickOrderReceiveCommand; its parameter goes
                // straight to RemoveOrderReceiveAction.
                if (_RemoveOrderReceiveCommand == null)
                {
                    _RemoveOrderReceiveCommand = new RelayCommand<OrderInfo>((obj) =>
                    {
                        RemoveOrderReceiveAction(obj);
                    });
                }
                return _RemoveOrderReceiveCommand;
            }
        }

        private object _EupmyeondongSelectedItem;
        /// <summary>
        /// UI에서 선택된 읍면동 리스트의 항목을 가져오거나 바꾸는 프로퍼티 입니다.
        /// </summary>
        public object EupmyeondongSelectedItem
        {
            get { return _EupmyeondongSelectedItem; }
            set
            {
                // On object operands, != compares references, so two boxed values that are equal
                // still count as a change and raise PropertyChanged.
                if (_EupmyeondongSelectedItem != value)
                {
                    _EupmyeondongSelectedItem = value;
                    OnPropertyChanged("EupmyeondongSelectedItem");
                }
            }
        }

        private object _BuildSelectedItem;
        /// <summary>
        /// UI에서 선택된 건물명 리스트의 항목을 가져오거나 바꾸는 프로퍼티 입니다.
        /// </summary>
        public object BuildSelectedItem
        {
            get { return _BuildSelectedItem; }
            set
            {
                if (_BuildSelectedItem != value)
                {
                    _BuildSelectedItem = value;
                    OnPropertyChanged("BuildSelectedItem");
                }
            }
        }

        #endregion

        #region 생성자 입니다.

        /// <summary>
        /// 주문 접수 화면 관련 데이터 처리를 위한 ViewModel 을 생성하는 생성자 입니다.
        /// </summary>
        public OrderReceiveMainVM()
        {
            // Seeds the flag from the core's current traffic data so the screen shows the right
            // state before any event arrives.
            IsShopReceiveCallForbid = BrideVexCore.Instance.DeliveryCallTrafficData.ShopReceiveCallForbid;
            // The singleton holds this handler, and so this view model, until Dispose removes it.
            BrideVexCore.Instance.ShopReceiveCallForbidEvent += Instance_ShopReceiveCallForbidEvent;
        }

        #endregion

        #region 로컬 이벤트 처리

        /// <summary>
        /// 주문 접수 불가 상태 변경 이벤트 입니다.
        /// </summary>
        /// <param name="sender">이벤트를 보낸 개체</param>
        /// <param name="deliveryCallTrafficData">배달 호출 정보</param>
        private void Instance_ShopReceiveCallForbidEvent(object sender, DeliveryCallTrafficData deliveryCallTrafficData)
        {
            // Updates the flag from the data the event carries, which raises PropertyChanged
            // through the setter.
            IsShopReceiveCallForbid = deliveryCallTrafficData.IsShopReceiveCallForbid;
        }

        #endregion

        #region 클래스 함수입니다. - Public

        /// <summary>
        /// 초기 화면을 그릴 때 초기화 작업을 처리하는 함수입니다.
        /// </summary>
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            EupmyeondongSelectedItem = null;
            BuildSelectedItem = null;
            // Kept false while the selection and support fund are set up, and set back to true
            // once they are assigned.
            _isUpdateDeliveryCharge = false;
            OrderReceiveList = BrideVexCore.Instance.OrderReceiveList;

            IsUseTakeOut = Settings.Default.IsUseTakeOut;
            IsUseSelf = Settings.Default.IsUseSelfDelivery;

            IsShowDelayTime = true;
            // Empty list: a new order numbered 1 is created, already checked, and becomes the only
            // entry.
            if (OrderReceiveList.Count < 1)
            {
                SelectedOrderInfo = CreateNewOrderInfo(1);
                ShowAddress = string.Empty;
                OnPropertyChanged("SelectedOrderInfo");
                OrderReceiveList.Add(SelectedOrderInfo);
            }
            else
            {
                // Uses the first checked order, or the first order when none is checked, then
                // unchecks the rest so only the selected one stays checked.
                SelectedOrderInfo = OrderReceiveList.FirstOrDefault(item => item.IsChecked);
                if (SelectedOrderInfo == null) SelectedOrderInfo = OrderReceiveList[0];

                foreach (var item in OrderReceiveList) item.IsChecked = false;
                SelectedOrderInfo.IsChecked = true;

                // Select is lazy, so ToList forces the renumbering; its result is discarded.
                // Orders numbered 2, 5 and 6 become 1, 2 and 3 in list order.
                OrderReceiveList.Select((item, index) =>
                {
                    item.No = index + 1;
                    return item;
                }).ToList();

                // With menus in use the food cost is the menu total, otherwise the OrderFoodCost
                // value.
                SelectedOrderInfo.OrderFoodCost = Settings.Default.IsUseMenu ? TotalMenuPrice : OrderFoodCost;
                OnPropertyChanged("OrderReceiveList");
            }

            #region 배달오더인 경우

            OrderShopSupportFund = SelectedOrderInfo.OrderShopSupportFund;

            #endregion

            _isUpdateDeliveryCharge = true;

            // Tells the main window to refresh its bindings, then places the map marker for the
            // chosen order.
            RequestMainWindowVM.RequestMainWindowVMPropertyChange(this);
            SetMapMarker(SelectedOrderInfo);
        }

        #endregion

        #region 클래스 함수입니다. - Protected

        /// <summary>
        /// 버튼을 클릭했을 때 동작하는 이벤트 처리를 하는 함수입니다.
        /// </summary>
        /// <param name="obj">이벤트를 구분하는 값</param>
        protected override void ButtonAction(string obj)
        {
            // The base class handles the key first; a null key skips the switch but still raises
            // the two notifications at the end.
            base.ButtonAction(obj);
            if (obj != null)
            {
                switch (obj)
                {
                    case "IsOrderDelivery":
                        SelectedOrderInfo.OrderWorkType = OrderWorkType.Delivery;
                        break;
                    case "IsOrderTakeout":
                        SelectedOrderInfo.OrderWorkType = OrderWorkType.Takeout;
                        // For takeout, map input being on also turns destination input on.
                        if (IsInputMap) IsInputDestination = true;
                        break;
                    case "AddOrderReceive":
                        {
                            int maxValue = 0;
                            // The next number comes from the highest No, not the count, so numbers
                            // stay unique after removals: orders 1 and 3 give a new order 4. An
                            // empty list gives 1.
                            if (OrderReceiveList.Count > 0) maxValue = OrderReceiveList.Max(item => item.No);
                            OrderReceiveList.Add(CreateNewOrderInfo(maxValue + 1));

                            // All orders are unchecked, including the new one, and only the
                            // appended last entry is then checked and selected.
                            foreach (var item in OrderReceiveList) item.IsChecked = false;
                            SelectedOrderInfo = OrderReceiveList[OrderReceiveList.Count - 1];
                            OrderReceiveList[OrderReceiveList.Count - 1].IsChecked = true;

                            OrderReceiveListCountCheck();
                        }
                        break;
                    case "RegisterByWaiting":
                        SelectedOrderInfo.OrderState = OrderState.Wait;
                        RegisterOrder(SelectedOrderInfo);
                        break;
                    case "RegisterByReceive":
                        SelectedOrderInfo.OrderState = OrderState.Receive;
                        RegisterOrder(SelectedOrderInfo);
                        break;
                    case "RegisterByReserve":
                        SelectedOrderInfo.OrderState = OrderState.Reserve;
                        // A reservation is registered without an OrderIdx.
                        SelectedOrderInfo.OrderIdx = null;

                        // The order is passed to the reserve window through the core's
                        // EditingOrderInfo; after the window request returns, a null
                        // EditingOrderInfo leaves the order unregistered.
                        BrideVexCore.Instance.EditingOrderInfo = SelectedOrderInfo;

                        WindowManager.RequestShowWindow(typeof(OrderReserveWindowVM), typeof(MainWindowVM), true);

                        if (BrideVexCore.Instance.EditingOrderInfo != null)
                        {
                            // Only the reservation time is copied back from the edited order
                            // before registering.
                            SelectedOrderInfo.OrderReserveDatetime = BrideVexCore.Instance.EditingOrderInfo.OrderReserveDatetime;
                            RegisterOrder(SelectedOrderInfo);
                        }
                        break;
                    case "RegisterByTakeout":
                        SelectedOrderInfo.OrderState = OrderState.Takeout;
                        RegisterOrder(SelectedOrderInfo);
                        break;
                    case "RegisterBySelf":
                        // A self delivery sets both the work type and the state to Self.
                        SelectedOrderInfo.OrderWorkType = OrderWorkType.Self;
                        SelectedOrderInfo.OrderState = OrderState.Self;
                        RegisterOrder(SelectedOrderInfo);
                        break;
                    case "CancelOrderRegister":
                        // Cancel removes the selected order and then runs the same count check as
                        // a removal from the list.
                        RemoveOrderReceiveAction(SelectedOrderInfo);
                        break;
                }
            }

            // Raised after every action so the total and selection refresh even when the key
            // matched no case.
            OnPropertyChanged("TotalMenuPrice");
            OnPropertyChanged("SelectedOrderInfo");
        }

        #endregion

        #region 클래스 함수입니다. - Private

        /// <summary>
        /// Order 버튼을 클릭했을 때 동작하는 함수입니다.
        /// </summary>
        /// <param name="obj">선택된 항목</param>
        private void ClickOrderReceiveAction(OrderInfo obj)
        {
            // D2 pads the order number to two digits, so order 3 is logged as "03".
            Logger.Debug("오더{0:D2} 버튼 클릭", obj.No);

            // The pickup time list is rebuilt from the traffic data each time an order is clicked.
            ShopPickupRequestTimeItemList = new ObservableCollection<ShopPickupRequestTimeItem>(DeliveryCallTrafficData.ShopPickupRequestTimeItemList);

            // The clicked order becomes the selection; its IsChecked value is not changed here.
            SelectedOrderInfo = obj;

            SetMapMarker(SelectedOrderInfo);
        }

        /// <summary>
        /// Order 항목을 제거하는 함수입니다.
        /// </summary>
        /// <param name="obj">선택된 항목</param>
        private void RemoveOrderReceiveAction(OrderInfo obj)
        {
            Logger.Debug("오더{0:D2} 삭제", obj.No);

            // Resets the pickup time list the same way as a click, before the removal.
            ShopPickupRequestTimeItemList = new ObservableCollection<ShopPickupRequestTimeItem>(DeliveryCallTrafficData.ShopPickupRequestTimeItemList);

            // If obj is not in the list, Remove changes nothing, but the count check still runs.
            OrderReceiveList.Remove(obj);
            OrderReceiveListCountCheck();
        }

        /// <summary>
        /// 서버에 오더를 등록 요청하는 함수입니다.
        /// </summary>
        /// <param name="orderInfo">등록할 오더 정보 항목</param>
        private void RegisterOrder(OrderInfo orderInfo)
        {
            // An order that fails the integrity check returns here, so the count check and main
            // window refresh do not run.
            if (!CheckOrderIntegrity(orderInfo)) return;

            try
            {
                OrderInfo reOrderInfo = null;
                if (!orderInfo.IsExternalOrderInfo)
                {
                    // Only the internal path returns an order; RegisterExternalOrder gives nothing
                    // back, so reOrderInfo stays null on the external path.
                    reOrderInfo = BrideVexCore.Instance.RegisterOrder(orderInfo);
                }
                else
                {
                    BrideVexCore.Instance.RegisterExternalOrder(orderInfo);
                }

                // Only an internal registration gives back a result. A registered or external
                // order leaves the pending list; one Core did not register (null) stays.
                if (reOrderInfo != null)
                {
                    Logger.Info("오더 등록 성공! {0} [{1}]", reOrderInfo.OrderIdx, orderInfo.OrderState);
                }
                if (reOrderInfo != null || orderInfo.IsExternalOrderInfo) OrderReceiveList.Remove(orderInfo);
            }
            catch (RestApiException ee)
            {
                // On a server error, map input is turned off and the order stays in the list, so
                // the user can retry.
                IsInputMap = false;
                Logger.Error("오더 등록 오류 Code : {0}, Message : {1}", ee.Code, ee.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ee.Message, "오더 등록 오류");
            }
            catch (Exception e)
            {
                IsInputMap = false;
                Logger.Error("오더 등록 오류 Message : {0}", e.ToString());
                // The user sees only the generic system error text; the full exception goes to the
                // log.
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "오더 등록 오류");
            }

            // Runs after both success and failure, so a removal that empties the list switches
            // screens.
            OrderReceiveListCountCheck();
        }

        /// <summary>
        /// 주문 상품 리스트가 1개도 존재하지 않을 경우
        /// 주문 목록 화면으로 전환하며
        /// 주문 상품 리스트가 1개 이상 존재하고 체크된 항목이 없을 때는 첫번째 주문 상품 리스트를 체크하여
        /// 지도 좌표 화면에 출력되도록 하는 함수 입니다.
        /// </summary>
        private void OrderReceiveListCountCheck()
        {
            if (OrderReceiveList.Count < 1)
            {
                // With no orders left, the main window switches to the order list view.
                RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveListMainVM), null);
            }
            else
            {
                bool isExistChecked = false;
                foreach (var item in OrderReceiveList)
                {
                    if (item.IsChecked)
                    {
                        isExistChecked = true;
                        break;
                    }
                }

                // If none is checked, the first order is checked, selected and mapped, so a
                // selection and marker remain after removals.
                if (!isExistChecked)
                {
                    SelectedOrderInfo = OrderReceiveList[0];
                    SelectedOrderInfo.IsChecked = true;
                    SetMapMarker(SelectedOrderInfo);
                }
            }
            // The main window is refreshed in both branches.
            RequestMainWindowVM.RequestMainWindowVMPropertyChange(this);
        }

        /// <summary>
        /// 새로운 오더를 입력하기 위해 새로운 클래스를 생성하는 함수 입니다.
        /// </summary>
        /// <param name="no">오더 번호</param>
        /// <returns>새로운 주문 메뉴 항목</returns>
        internal OrderInfo CreateNewOrderInfo(int no)
        {
            OrderInfo orderInfo = new OrderInfo();

            // New orders start checked; AddOrderReceive still clears and rechecks them, while
            // AcyncInitializeData adds the new order as the only entry.
            orderInfo.IsChecked = true;
            orderInfo.OrderRoute = OrderRoute.Shop;

            #region 상점 정보 초기화

            // The shop fields are copied from ShopInfo one by one when the order is created, so
            // later ShopInfo changes are not reflected in it.
            orderInfo.ShopDepartureName = ShopInfo.ShopDepartureName;
            orderInfo.ShopTelNo = ShopInfo.ShopTelNo;
            orderInfo.ShopAddress = ShopInfo.ShopAddress;
            orderInfo.ShopAddressSub = ShopInfo.ShopAddressSub;
            orderInfo.ShopAddressLat = ShopInfo.ShopAddressLat;
            orderInfo.ShopAddressLng = ShopInfo.ShopAddressLng;
            orderInfo.ShopAddressCode = ShopInfo.ShopAddressCode;
            orderInfo.ShopAddressType = ShopInfo.AddressType;

            // Sets the address shown on screen from the new order's ShowShopAddress.
            SetShowShopAddress(orderInfo.ShowShopAddress);

            #endregion

            // The delivery time defaults to the smallest ShopPickupRequestTime in the current
            // list.
            orderInfo.OrderDeliveryTime = ShopPickupRequestTimeItemList.Min(item => item.ShopPickupRequestTime);
            orderInfo.No = no;
            // The delay is the shop call delay only when its use flag is set; otherwise it is 0.
            orderInfo.DelayTime = DeliveryCallTrafficData.ShopCallDelayTimeUseYn ? DeliveryCallTrafficData.ShopCallDelayTime : 0;
            // Cook-after-call follows the user setting only when the shop has that authority;
            // without it the value is false.
            orderInfo.OrderCookAfterCallUseYn = ShopInfo.Authorities.ManageCookAfterCallUseYn ? Settings.Default.IsUseOrderCookAfterCall : false;

            // With the quick authority the order starts as Quick; otherwise OrderInfo's default
            // work type is kept.
            if (ShopInfo.Authorities.ManageQuickUseYn)
            {
                orderInfo.OrderWorkType = OrderWorkType.Quick;
            }

            #region 결제방법 처리

            // The default payment type is looked up from the setting string with SearchEnum.
            orderInfo.OrderFoodPaymentType = SearchEnum<OrderFoodPaymentType>.FindForString(Settings.Default.DefaultOrderFoodPaymentType);

            #endregion

            // A marker is placed for each new order as it is created, before the caller adds it to
            // the list.
            SetMapMarker(orderInfo);

            return orderInfo;
        }

        #endregion

        #region IDispose 구현

        /// <summary>
        /// 리소스 해제를 처리하는 함수입니다.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Removing the handler stops the singleton from calling into this view model after
            // disposal.
            BrideVexCore.Instance.ShopReceiveCallForbidEvent -= Instance_ShopReceiveCallForbidEvent;
        }

        #endregion
    }
}
