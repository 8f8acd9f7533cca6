using Newtonsoft.Json.Linq;
using QualaTix.Core;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Core
{
    public class JTokenConverterTests
    {
        [Fact]
        public void ReadsApiFlagsEnumsAndDatesIntoTheModels()
        {
            var shop = JTokenConverter<ShopInfo>.Convert(JToken.Parse(@"{""shopIdx"":""S1"",""shopInitialPasswordYn"":""N"",""externalOrderDefaultState"":""SHOW_RECEIVE_MAIN"",
                ""authorities"":{""manageCookAfterCallUseYn"":""Y"",""manageVatSeparateDisplayYn"":""N"",""manageQuickUseYn"":true,""managePosUseYn"":1}}"));
            Assert.Equal("S1", shop.ShopIdx);
            Assert.False(shop.ShopInitialPasswordYn);
            Assert.Equal(ExternalOrderDefaultState.ShowReceiveMain, shop.ExternalOrderDefaultState);
            Assert.True(shop.Authorities.ManageCookAfterCallUseYn);
            Assert.False(shop.Authorities.ManageVatSeparateDisplayYn);
            Assert.True(shop.Authorities.ManageQuickUseYn);
            // Numeric 1 reads as true.
            Assert.True(shop.Authorities.ManagePosUseYn);

            var order = JTokenConverter<OrderInfo>.Convert(JToken.Parse(@"{""order_idx"":""O1"",""order_state"":""PICK_UP"",""order_work_type"":""DELIVERY"",
                ""order_food_payment_type"":""card"",""order_cook_after_call_use_yn"":""Y"",""order_reg_datetime"":""2024-01-05 18:30:00"",""order_reserve_datetime"":null,
                ""ordered_menu"":[{""menuName"":""김치찌개"",""menuPrice"":8000,""menuCount"":2,""isService"":""N""}]}"));
            Assert.Equal(OrderState.PickUp, order.OrderState);
            Assert.Equal(OrderWorkType.Delivery, order.OrderWorkType);
            Assert.Equal(OrderFoodPaymentType.Card, order.OrderFoodPaymentType);
            Assert.True(order.OrderCookAfterCallUseYn);
            Assert.Equal(new System.DateTime(2024, 1, 5, 18, 30, 0), order.OrderRegDatetime);
            // A null date leaves the DateTime default, year 1.
            Assert.Equal(1, order.OrderReserveDatetime.Year);
            Assert.Equal("김치찌개", Assert.Single(order.OrderMenu).MenuName);
            Assert.False(order.OrderMenu[0].IsService);

            // camelCase keys map too.
            var cash = JTokenConverter<CashHistory>.Convert(JToken.Parse(@"{""cashGubun"":""D"",""cashMoveType"":""ORDER_DELIVERY_CHARGE"",""cashTotalCost"":3000}"));
            Assert.Equal(CashGubunType.D, cash.CashGubun);
            Assert.Equal(CashMoveType.OrderDeliveryCharge, cash.CashMoveType);
        }

        [Theory]
        [InlineData("\"pick_up\"")]
        [InlineData("\"PickUp\"")]
        [InlineData("\"PICKUP\"")]
        [InlineData("8")]
        public void EnumNamesMatchInAnyCaseWithOrWithoutUnderscores(string orderState)
        {
            var order = JTokenConverter<OrderInfo>.Convert(JToken.Parse(@"{""order_state"":" + orderState + "}"));

            Assert.Equal(OrderState.PickUp, order.OrderState);
        }

        [Fact]
        public void UnknownEnumNameAndBadFlagAreRefused()
        {
            // An unknown name or a flag that is neither yes nor no throws instead of falling back
            // to a default.
            Assert.Throws<Newtonsoft.Json.JsonSerializationException>(() => JTokenConverter<OrderInfo>.Convert(JToken.Parse(@"{""order_state"":""FLYING""}")));
            Assert.Throws<Newtonsoft.Json.JsonSerializationException>(() => JTokenConverter<OrderInfo>.Convert(JToken.Parse(@"{""order_cook_after_call_use_yn"":""maybe""}")));
        }

        [Fact]
        public void FillsTheTargetInPlaceReplacingListsAndKeepingWhatIsNull()
        {
            var order = new OrderInfo { OrderIdx = "O1", OrderDestinationTelNo = "01012345678" };
            var detail = JToken.Parse(@"{""order_delivery_charge"":3000,""order_destination_tel_no"":null,
                ""order_delivery_charge_detail"":[{""deliveryFieldName"":""기본요금"",""deliveryCharge"":3000}]}");

            // Convert fills and returns the instance it is given, not a copy.
            Assert.Same(order, JTokenConverter<OrderInfo>.Convert(detail, order));
            // Converting the same token twice checks that lists are replaced, not appended to.
            JTokenConverter<OrderInfo>.Convert(detail, order);

            Assert.Equal("O1", order.OrderIdx);
            // A null in the JSON leaves the existing value in place.
            Assert.Equal("01012345678", order.OrderDestinationTelNo);
            Assert.Equal(3000, order.OrderDeliveryCharge);
            Assert.Equal("기본요금", Assert.Single(order.OrderDeliveryChargeDetail).DeliveryFieldName);
        }

        [Fact]
        public void MissingTokenGivesNullOrLeavesTheTarget()
        {
            var shop = new ShopInfo { ShopName = "가게" };
            var data = JObject.Parse(@"{""shopInfo"":{""unpayCash"":0}}");

            // A missing token gives null when there is no target, and leaves a given target
            // untouched, as does a JSON null.
            Assert.Null(JTokenConverter<DeliveryCallTrafficData>.Convert(data["deliveryCallTraffic"]));
            Assert.Same(shop, JTokenConverter<ShopInfo>.Convert(data["companyInfo"], shop));
            Assert.Same(shop, JTokenConverter<ShopInfo>.Convert(JValue.CreateNull(), shop));
            Assert.Equal("가게", shop.ShopName);
        }
    }
}
