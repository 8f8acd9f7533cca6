using System;
using System.Collections.Generic;
using System.Linq;
using QualaTix.Core;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Api
{
    public class OrderTests : ApiTestBase
    {
        public OrderTests(ApiFixture fixture) : base(fixture) { }

        [Fact]
        public void Taking_an_order_finds_the_address_region_charge_and_customer_then_registers_it()
        {
            var found = Core.GetAddressList("논현");
            // Each building name appears twice; found[2] is the second 논현빌딩.
            Assert.Equal(new[] { "논현빌딩", "논현아파트", "논현빌딩", "논현아파트" }, found.Select(a => a.BuildingName));
            // A point near the seeded 논현동 coordinates, not equal to them, still resolves to that
            // region.
            var region = Core.GetAddressCode(new AddressInfo { AddressLat = 37.5106, AddressLng = 127.0331 });
            Assert.Equal("1168010800", region.AddressCode);

            var order = new OrderInfo
            {
                OrderWorkType = OrderWorkType.Delivery, OrderState = OrderState.Receive, OrderFoodPaymentType = OrderFoodPaymentType.Card,
                OrderDestinationJibunAddress = found[2].AddressName, OrderDestinationAddressCode = region.AddressCode, OrderDestinationAddressType = region.AddressType,
                OrderDestinationLat = found[2].AddressLat, OrderDestinationLng = found[2].AddressLng, OrderFoodCost = 31000, OrderDeliveryTime = 40,
            };
            Core.GetDeliveryCharge(order);
            // 4,000 base plus 500 area extra; VAT is 10% of 4,500, giving 450.
            Assert.Equal(new[] { 4000, 500, 450 }, new[] { order.OrderDeliveryCharge, order.OrderDeliveryExtraCharge, order.OrderVat });
            Assert.Contains(order.OrderDeliveryChargeDetail, d => d.DeliveryFieldName == "부가세" && d.DeliveryCharge == 450);

            var customer = Core.GetCustomerForTelNo("01044445555");
            Assert.Equal("이논현", customer.CustomerName);
            order.OrderDestinationTelNo = customer.CustomerTelNo;

            // RegisterOrder fills in and returns the same object. Its number follows the seeded
            // orders 1001–1003.
            Assert.Same(order, Core.RegisterOrder(order));
            Assert.Equal("1004", order.OrderIdx);
            var listed = Core.GetOrderList().Single();
            Assert.Equal(new object[] { "1004", OrderState.Receive, 31000, "01044445555", 4000 },
                new object[] { listed.OrderIdx, listed.OrderState, listed.OrderFoodCost, listed.OrderDestinationTelNo, listed.OrderDeliveryCharge });

            order.OrderDestinationAddressCode = "1168010500";   // 삼성동: not a delivery area of this shop
            Assert.Equal("NOT_DELIVERY_AREA", Refused(() => Core.GetDeliveryCharge(order)).Code);
        }

        [Fact]
        public void A_group_order_joins_the_chosen_orders_under_the_main_order()
        {
            var main = Deliver();
            var other = Deliver(nonhyeon: false);
            // Both new orders can be grouped under the main one, the main one listed first.
            Assert.Equal(new[] { main.OrderIdx, other.OrderIdx }, Core.GetGroupAbleOrderList(main.OrderGroupIdx).Select(o => o.OrderIdx));

            Core.RegisterGroupOrder(main, new List<OrderInfo> { main, other });
            // After grouping, every order carries the main order's group index.
            Assert.All(Core.GetOrderList(), o => Assert.Equal(main.OrderGroupIdx, o.OrderGroupIdx));

            // A group of a single order is refused.
            Assert.Equal("GROUP_TOO_SMALL", Refused(() => Core.RegisterGroupOrder(main, new List<OrderInfo> { main })).Code);
        }

        [Fact]
        public void An_order_is_listed_read_in_detail_and_edited()
        {
            var order = Deliver(nonhyeon: false);
            var detail = Core.GetOrderDetail(Core.GetOrderList().Single());
            // 역삼동 takes the shop's default 3,500, and its VAT is 10%, giving 350.
            Assert.Equal(3500, detail.OrderDeliveryCharge);
            Assert.Contains(detail.OrderDeliveryChargeDetail, d => d.DeliveryFieldName == "부가세" && d.DeliveryCharge == 350);

            detail.OrderFoodCost = 26000;
            Core.EditOrder(detail);
            var edited = Core.GetOrderDetail(new OrderInfo { OrderIdx = order.OrderIdx });
            Assert.Equal(26000, edited.OrderFoodCost);
            // The edit is kept as one food-cost modification.
            Assert.Equal(OrderModifyType.OrderFoodCost, edited.OrderModifyInfoList.Single().ModifyType);

            Assert.Equal("NOT_FOUND", Refused(() => Core.EditOrder(new OrderInfo { OrderIdx = "77" })).Code);
        }

        [Fact]
        public void State_changes_reach_the_order_and_a_cancelled_order_changes_no_more()
        {
            var order = Deliver();
            Assert.True(Core.EditOrderState(order, OrderState.PickUp));
            // The reason is set before the state change so it travels with the cancel.
            order.OrderCancelReason = "고객 요청";
            Assert.True(Core.EditOrderState(order, OrderState.Cancel));
            var detail = Core.GetOrderDetail(new OrderInfo { OrderIdx = order.OrderIdx });
            Assert.Equal(OrderState.Cancel, detail.OrderState);
            Assert.Equal("고객 요청", detail.OrderCancelReason);
            // The history keeps each change by its API value, oldest first.
            Assert.Equal(new[] { "PICK_UP", "CANCEL" }, detail.OrderHistoryDetailList.Select(h => h.ColumnAfterValue));

            string shown = null;
            // A change to a cancelled order returns false and is reported through
            // OnRequestShowMessage instead of throwing. The handler comes off in finally because
            // Core is shared.
            RequestShowMessage show = (s, message, caption) => shown = message;
            Core.OnRequestShowMessage += show;
            try { Assert.False(Core.EditOrderState(order, OrderState.Call)); }
            finally { Core.OnRequestShowMessage -= show; }
            Assert.Equal("이미 완료되거나 취소된 오더입니다.", shown);
        }

        [Fact]
        public void Food_out_is_marked_and_cancelled_once()
        {
            var order = Deliver();
            Core.OderFoodOut(order);
            Assert.True(Core.GetOrderDetail(order).OrderManageCompleteCookUseYn);
            Core.OderFoodOutCancel(order);
            Assert.False(Core.GetOrderDetail(order).OrderManageCompleteCookUseYn);
            // Cancelling again, with nothing marked, is refused.
            Assert.Equal("NOT_READY", Refused(() => Core.OderFoodOutCancel(order)).Code);
        }

        [Fact]
        public void Past_orders_come_back_by_date_range_newest_first()
        {
            var past = Core.GetOrderHistoryList(new DateTime(2025, 3, 10), new DateTime(2025, 3, 11));
            // The seeded orders 1001–1003 fall on March 10–11 and come newest first.
            Assert.Equal(new[] { "1003", "1002", "1001" }, past.Select(o => o.OrderIdx));
            Assert.Empty(Core.GetOrderHistoryList(new DateTime(2025, 3, 12), new DateTime(2025, 3, 31)));
            Assert.Equal("INVALID_DATE_RANGE", Refused(() => Core.GetOrderHistoryList(new DateTime(2025, 3, 11), new DateTime(2025, 3, 10))).Code);
        }

        [Fact]
        public void An_external_order_inside_the_areas_is_registered_and_one_outside_is_NON_TARGET()
        {
            var order = new OrderInfo
            {
                ExternalOrderIdx = "B-900", OrderRoute = OrderRoute.Baemin, OrderAccessPath = new CommonCode { Code = "BAEMIN" }, OrderState = OrderState.Wait,
                OrderFoodPaymentType = OrderFoodPaymentType.Advance, OrderDestinationTelNo = "050712345678", OrderFoodCost = 27000,
                OrderDestinationRoadAddress = "서울 강남구 학동로 171", OrderDestinationJibunAddressSub = "5층",
            };
            Core.RegisterExternalOrder(order);
            var listed = Core.GetOrderList().Single();
            // The charge and the access path's name are filled in on registration.
            Assert.Equal(new object[] { "B-900", OrderRoute.Baemin, 4000, "배달의민족" },
                new object[] { listed.ExternalOrderIdx, listed.OrderRoute, listed.OrderDeliveryCharge, listed.OrderAccessPath.CodeName });

            // A new external number keeps this from matching B-900; only the address puts it
            // outside the areas.
            order.ExternalOrderIdx = "B-901";
            order.OrderDestinationRoadAddress = "서울 강남구 영동대로 513";
            Assert.Equal("NON_TARGET", Refused(() => Core.RegisterExternalOrder(order)).Code);
        }
    }
}
