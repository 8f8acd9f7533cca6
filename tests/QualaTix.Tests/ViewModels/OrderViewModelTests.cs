using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Models;
using QualaTix.Tests.Api;
using QualaTix.ViewModels;
using Xunit;

namespace QualaTix.Tests.ViewModels
{
    /// <summary>The order screens' view models, signed in to the API stand-in as the program is.</summary>
    public class OrderViewModelTests : ApiTestBase
    {
        // The main window loads the shop's delivery traffic after sign-in; the order screens read it.
        public OrderViewModelTests(ApiFixture fixture) : base(fixture) => Core.GetTotalShopInfo();

        /// <summary>A delivery order typed in on the order screen, ready to send.</summary>
        private static OrderInfo TypeInOrder(OrderReceiveMainVM vm)
        {
            var order = vm.CreateNewOrderInfo(1);
            order.OrderWorkType = OrderWorkType.Delivery;
            order.OrderDestinationJibunAddress = "서울 강남구 논현동 202-1";
            order.OrderDestinationAddressCode = "1168010800";
            order.OrderDestinationAddressType = "B";
            order.OrderDestinationLat = 37.5105;
            order.OrderDestinationLng = 127.0330;
            order.OrderDestinationTelNo = "01099990000";
            order.OrderFoodCost = 15000;
            vm.SelectedOrderInfo = order;
            vm.OrderReceiveList = new ObservableCollection<OrderInfo> { order };
            return order;
        }

        [Fact]
        public void RegisterByReceive_TakesTheNewOrderAsReceived()
        {
            var vm = new OrderReceiveMainVM();
            var order = TypeInOrder(vm);

            // After the last pending order the main window switches pages, which needs WPF.
            Record.Exception(() => vm.ButtonCommand.Execute("RegisterByReceive"));

            var taken = Core.GetOrderList().Single(item => item.OrderIdx == order.OrderIdx);
            Assert.Equal(OrderState.Receive, taken.OrderState);
            Assert.Equal(15000, taken.OrderFoodCost);
            Assert.Empty(vm.OrderReceiveList);
        }

        [Fact]
        public void RegisterByReceive_KeepsTheOrderPendingWhileCashIsUnpaid()
        {
            Assert.True(Core.EditOrderState(Deliver(), OrderState.Complete));   // overdraws the balance
            Core.GetTotalShopInfo();
            var vm = new OrderReceiveMainVM();
            var order = TypeInOrder(vm);

            Record.Exception(() => vm.ButtonCommand.Execute("RegisterByReceive"));

            Assert.Null(order.OrderIdx);
            Assert.Same(order, Assert.Single(vm.OrderReceiveList));
        }

        [Fact]
        public void SearchAddress_PutsThePickedAddressWithItsRegionAndChargeOnTheOrder()
        {
            var vm = new OrderReceiveMainVM();
            var order = vm.CreateNewOrderInfo(1);
            order.OrderWorkType = OrderWorkType.Delivery;
            vm.SelectedOrderInfo = order;
            // App opens the address search as a dialog, where the operator searches and picks.
            ShowWindowEventHandler searchWindow = (type, owner, isDialog) =>
            {
                var searchVM = (OrderAddressSearchWindowVM)System.Activator.CreateInstance(type);
                searchVM.SearchText = "논현";
                searchVM.ButtonCommand.Execute("Search");
                searchVM.SelectedAddressInfo = searchVM.AddressInfos[2];
                searchVM.ButtonCommand.Execute("Select");
            };
            WindowManager.OnShowWindowEvent += searchWindow;
            try
            {
                vm.ButtonCommand.Execute("SearchAddress");
            }
            finally
            {
                WindowManager.OnShowWindowEvent -= searchWindow;
            }

            var picked = Core.GetAddressList("논현")[2];
            Assert.Equal(picked.AddressName, order.OrderDestinationJibunAddress);
            Assert.Equal(picked.AddressLat, order.OrderDestinationLat);
            Assert.Equal("1168010800", order.OrderDestinationAddressCode);
            Assert.True(order.OrderDeliveryCharge > 0);
        }

        [Fact]
        public void SearchCustomer_TakesTheAddressSavedUnderThePhoneNumber()
        {
            var vm = new OrderReceiveMainVM();
            var order = vm.CreateNewOrderInfo(1);
            order.OrderWorkType = OrderWorkType.Delivery;
            order.OrderDestinationTelNo = "01044445555";
            vm.SelectedOrderInfo = order;

            vm.TextBoxCommand.Execute("SearchCustomer");

            var customer = Core.GetCustomerForTelNo("01044445555");
            Assert.Equal(customer.CustomerJibunAddress, order.OrderDestinationJibunAddress);
            Assert.Equal(customer.CustomerLat, order.OrderDestinationLat);
            Assert.Equal(customer.CustomerAddressCode, order.OrderDestinationAddressCode);
            Assert.True(order.OrderDeliveryCharge > 0);
        }

        [Fact]
        public void MenuClick_PutsTheDishWithItsPickedOptionOnTheOrderAndItsPriceInTheFoodCost()
        {
            var vm = new OrderReceiveMainVM();
            var order = TypeInOrder(vm);
            order.OrderWorkType = OrderWorkType.Takeout;
            vm.CategoryClickCommand.Execute(Core.GetMenuCategory().First());
            // App opens the option window as a dialog for a dish with option groups, where the operator ticks an option.
            ShowWindowEventHandler optionWindow = (type, owner, isDialog) =>
            {
                var optionVM = (MenuOptionSelectWindowVM)System.Activator.CreateInstance(type);
                optionVM.EditingMenuInfo.ShopMenuOptionGroup[0].MenuOption.First(option => option.MenuOptionName == "순살").IsSeleted = true;
                optionVM.ButtonCommand.Execute("AddOption");
            };
            WindowManager.OnShowWindowEvent += optionWindow;
            QualaTix.ViewModels.Properties.Settings.Default.IsUseMenu = true;
            try
            {
                vm.MenuClickCommand.Execute(vm.MenuInfoList.Single(menu => menu.MenuName == "후라이드치킨"));
            }
            finally
            {
                WindowManager.OnShowWindowEvent -= optionWindow;
                QualaTix.ViewModels.Properties.Settings.Default.IsUseMenu = false;
            }

            var line = Assert.Single(order.OrderMenu);
            Assert.Equal("후라이드치킨(순살)", line.MenuNameAndOption);
            Assert.Equal(20000, order.OrderFoodCost);

            // Core sends the menu lines with every order but a delivery one.
            Record.Exception(() => vm.ButtonCommand.Execute("RegisterByTakeout"));
            Assert.Equal("순살", Core.GetOrderDetail(order).OrderMenu.Single().SelectedMenuOption.Single().MenuOptionName);
        }

        [Fact]
        public void ClickingAPendingOrder_RefreshesItsShopAddressAndMenuList()
        {
            var vm = new OrderReceiveMainVM();
            var order = TypeInOrder(vm);
            var changed = new System.Collections.Generic.List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.ClickOrderReceiveCommand.Execute(order);

            Assert.Contains("ShowShopAddress", changed);
            Assert.Contains("IsShowOrderMenuList", changed);
        }

        [Fact]
        public void OrderMemo_PutsThePickedTakeoutMemoOnTheOrder()
        {
            var vm = new OrderReceiveMainVM();
            var order = vm.CreateNewOrderInfo(1);
            order.OrderWorkType = OrderWorkType.Takeout;
            vm.SelectedOrderInfo = order;
            var listed = new System.Collections.Generic.List<bool>();
            // App opens the memo window as a dialog, where the operator adds a memo and picks it.
            ShowWindowEventHandler memoWindow = (type, owner, isDialog) =>
            {
                listed.Add(Core.IsDeliveryMemo);
                var memoVM = (OrderMemoWindowVM)System.Activator.CreateInstance(type);
                memoVM.ButtonCommand.Execute("AddMemo");
                memoVM.SelectedMemo = memoVM.ShowMemoList.Last();
                memoVM.SelectedMemo.Content = "수저 빼주세요";
                memoVM.ButtonCommand.Execute("SetMemo");
            };
            WindowManager.OnShowWindowEvent += memoWindow;
            try
            {
                vm.ButtonCommand.Execute("OrderMemo");
            }
            finally
            {
                WindowManager.OnShowWindowEvent -= memoWindow;
            }

            Assert.Equal(new[] { false }, listed);
            Assert.Equal("수저 빼주세요", order.OrderDeliveryMemo);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RegisterByReserve_SendsTheOrderOnlyWhenTheReserveWindowReserves(bool reserve)
        {
            var vm = new OrderReceiveMainVM();
            var order = TypeInOrder(vm);
            var reserveAt = default(System.DateTime);
            // App opens the reserve window as a dialog; without Reserve it is closed.
            ShowWindowEventHandler reserveWindow = (type, owner, isDialog) =>
            {
                var reserveVM = (OrderReserveWindowVM)System.Activator.CreateInstance(type);
                reserveVM.ButtonCommand.Execute("15Min");
                reserveAt = reserveVM.ReserveDateTime;
                if (reserve) reserveVM.ButtonCommand.Execute("Reserve");
            };
            WindowManager.OnShowWindowEvent += reserveWindow;
            try
            {
                Record.Exception(() => vm.ButtonCommand.Execute("RegisterByReserve"));
            }
            finally
            {
                WindowManager.OnShowWindowEvent -= reserveWindow;
            }

            if (!reserve)
            {
                Assert.Null(order.OrderIdx);
                Assert.Single(vm.OrderReceiveList);
                return;
            }
            var taken = Core.GetOrderList().Single(item => item.OrderIdx == order.OrderIdx);
            Assert.Equal(OrderState.Reserve, taken.OrderState);
            Assert.Equal(reserveAt, taken.OrderReserveDatetime);
        }

        [Theory]
        [InlineData(OrderState.Wait, OrderReceiveListCommandType.Receive, OrderState.Receive)]
        [InlineData(OrderState.Receive, OrderReceiveListCommandType.Cancel, OrderState.Cancel)]
        public void OrderListCommand_ChangesTheOrderStateAndReloadsTheList(OrderState from, OrderReceiveListCommandType command, OrderState to)
        {
            var order = Deliver(state: from);
            var vm = new OrderReceiveListMainVM { CancelReason = "고객 요청" };

            vm.OrderReceiveListCommand.Execute(new OrderListCommand { Type = command, Order = order });

            var shown = vm.ShowOrderInfoList.Single(item => item.OrderIdx == order.OrderIdx);
            Assert.Equal(to, shown.OrderState);
            if (to == OrderState.Cancel)
                Assert.Equal("고객 요청", Core.GetOrderDetail(new OrderInfo { OrderIdx = order.OrderIdx }).OrderCancelReason);
        }

        [Fact]
        public void SearchOrderInfoList_FindsTheOrdersWhosePhoneNumberHoldsTheDigits()
        {
            var order = Deliver();   // 010-9999-0000
            var vm = new OrderReceiveListMainVM();
            vm.AcyncInitializeData();

            vm.FilteringText = "9999";
            vm.TextBoxCommand.Execute("SearchOrderInfoList");

            Assert.Equal(order.OrderIdx, Assert.Single(vm.ShowOrderInfoList).OrderIdx);
        }

        [Fact]
        public void GroupOrderReceive_GroupsTheCheckedOrdersAtThePickedTime()
        {
            var main = Deliver();
            var other = Deliver(nonhyeon: false);
            var vm = new OrderReceiveListMainVM();
            // App opens the group window and, from it, the pickup time window, both as dialogs.
            ShowWindowEventHandler dialogs = (type, owner, isDialog) =>
            {
                if (type == typeof(OrderGroupReceiveWindowVM))
                {
                    var groupVM = new OrderGroupReceiveWindowVM();
                    groupVM.AcyncInitializeData();
                    var toJoin = groupVM.GroupOrderList.Single(item => item.OrderIdx == other.OrderIdx);
                    toJoin.IsChecked = true;
                    groupVM.OrderInfoCommand.Execute(toJoin);
                    groupVM.ButtonCommand.Execute("ReceiveGroupOrder");
                }
                else if (type == typeof(OrderGroupDeliveryTimeWindowVM))
                {
                    new OrderGroupDeliveryTimeWindowVM().ButtonCommand.Execute("OK");
                }
            };
            WindowManager.OnShowWindowEvent += dialogs;
            try
            {
                vm.OrderReceiveListCommand.Execute(new OrderListCommand { Type = OrderReceiveListCommandType.GroupOrderReceive, Order = main });
            }
            finally
            {
                WindowManager.OnShowWindowEvent -= dialogs;
            }

            Assert.Equal(main.OrderGroupIdx, vm.ShowOrderInfoList.Single(item => item.OrderIdx == other.OrderIdx).OrderGroupIdx);
        }

        [Fact]
        public void EditOrder_SavesTheChangedDetailOfALiveOrder()
        {
            var order = Deliver();
            Core.EditingOrderInfo = new OrderInfo(order);
            var vm = new OrderReceiveListInfoVM();
            vm.AcyncInitializeData();
            vm.SelectedOrderInfo.OrderDestinationJibunAddressSub = "202호";

            // After saving, the main window goes back to the list, which needs WPF.
            Record.Exception(() => vm.ButtonCommand.Execute("EditOrder"));

            Assert.Equal("202호", Core.GetOrderDetail(new OrderInfo { OrderIdx = order.OrderIdx }).OrderDestinationJibunAddressSub);
        }

        [Fact]
        public void OrderScreen_OpensForAShopWithoutPickupTimes()
        {
            Server.Store["deliveryCallTraffic"]["shopPickupRequestTimeList"] = new JArray();
            Core.GetTotalShopInfo();

            Assert.Empty(new OrderReceiveMainVM().ShopPickupRequestTimeItemList);
        }
    }
}
