using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Tests.Api;
using Xunit;

namespace QualaTix.Tests.Interwork
{
    /// <summary>
    /// Orders handed over by other programs (WM_COPYDATA) and registered as external orders.
    /// The aggregator branch goes on through InterworkOrderAction, whose body names WPF's
    /// Application and so cannot run under Mono; its order is registered here with
    /// RegisterExternalOrder, which InterworkOrderAction calls.
    /// </summary>
    public class ExternalOrderTests : ApiTestBase, IDisposable
    {
        private readonly List<InterworkReceiveStatus> _statuses = new List<InterworkReceiveStatus>();
        private readonly RequestShowInterworkReceiveStatus _onStatus;

        public ExternalOrderTests(ApiFixture fixture) : base(fixture)
        {
            _onStatus = (s, status) => _statuses.Add(status);
            Core.OnRequestShowInterworkReceiveStatus += _onStatus;
        }

        /// <summary>
        /// xUnit disposes each test instance, so the handler is removed before the next test's Core
        /// is used.
        /// </summary>
        public void Dispose() => Core.OnRequestShowInterworkReceiveStatus -= _onStatus;

        /// <summary>
        /// order_data holds name#price#count, matching the menu line in AggregatorOrder.
        /// </summary>
        private static string AggregatorJson(string orderNumber) => new JObject
        {
            ["comp_name"] = "엔젤소프트_매장천사",
            ["order_number"] = orderNumber,
            ["target_phone"] = "010-2222-3333",
            ["target_addr"] = "서울 강남구 역삼동 736-1",
            ["target_detail_addr"] = "301호",
            ["order_amt"] = "23000",
            ["order_memo"] = "문 앞에 두세요",
            ["order_payment"] = "카드",
            ["order_data"] = "후라이드#18000#1"
        }.ToString();

        /// <summary>The order RegisterWmCopyData builds from AggregatorJson, as the shop's Wait mode sends it.</summary>
        private static OrderInfo AggregatorOrder(string orderNumber)
        {
            // The phone keeps its dashes, "카드" becomes Card, and the string amount becomes
            // OrderFoodCost.
            var order = new OrderInfo
            {
                IsExternalOrderInfo = true, ExternalOrderIdx = orderNumber, OrderAccessPath = new CommonCode("ANGELSOFT", "매장천사"),
                OrderLinkMethod = OrderLinkMethod.Pos, OrderRoute = OrderRoute.Baemin, OrderFoodPaymentType = OrderFoodPaymentType.Card,
                OrderState = OrderState.Wait, OrderDestinationTelNo = "010-2222-3333", OrderDestinationJibunAddress = "서울 강남구 역삼동 736-1",
                OrderDestinationJibunAddressSub = "301호", OrderFoodCost = 23000
            };
            order.OrderMenu.Add(new MenuInfo { MenuName = "후라이드", MenuPrice = 18000, MenuCount = 1 });
            return order;
        }

        private List<JToken> StoredOrders(string orderNumber) =>
            Server.Store["orders"].Where(o => (string)o["external_order_idx"] == orderNumber).ToList();

        [Fact]
        public void RepeatedOrderNumberIsRefused()
        {
            Core.RegisterExternalOrder(AggregatorOrder("AS-1002"));
            // The stored order uses the upper-case API names for its enums.
            var order = Assert.Single(StoredOrders("AS-1002"));
            Assert.Equal("010-2222-3333", (string)order["order_destination_tel_no"]);
            Assert.Equal("BAEMIN", (string)order["order_route"]);
            Assert.Equal("CARD", (string)order["order_food_payment_type"]);
            Assert.Equal("WAIT", (string)order["order_state"]);
            Assert.Equal("후라이드", (string)order["ordered_menu"][0]["menuName"]);

            // ThrowsAny also accepts subclasses; the second registration is refused and the store
            // keeps a single copy.
            var refused = Assert.ThrowsAny<RestApiException>(() => Core.RegisterExternalOrder(AggregatorOrder("AS-1002")));
            Assert.Equal("DUPLICATE_ORDER", refused.Code);

            // Once the order list holds the number, the aggregator's copy is dropped before the API.
            Core.GetOrderList();
            Core.RegisterWmCopyData(AggregatorJson("AS-1002"), true);
            Assert.Single(StoredOrders("AS-1002"));
            // The duplicate is dropped silently, with no receive status shown.
            Assert.Empty(_statuses);
        }
    }
}
