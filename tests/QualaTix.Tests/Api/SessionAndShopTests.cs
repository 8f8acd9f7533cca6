using System;
using System.Linq;
using QualaTix.Common;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Api
{
    /// <summary>
    /// Uses the Core and fake Server from ApiTestBase; the checks before the refused sign-in read
    /// the session that is already open.
    /// </summary>
    public class SessionAndShopTests : ApiTestBase
    {
        public SessionAndShopTests(ApiFixture fixture) : base(fixture) { }

        [Fact]
        public void SignIn_loads_the_shop_and_its_receipt_paths_and_refuses_a_wrong_password()
        {
            Assert.Equal("S1001", Core.ShopInfo.ShopIdx);
            Assert.Equal("shop01", Core.ShopInfo.ShopLoginId);
            Assert.True(Core.ShopInfo.Authorities.ManageCookAfterCallUseYn);
            Assert.Equal(new[] { "ssl://localhost:18883" }, Core.ShopInfo.Mqtt.BrokerUrls);
            Assert.Equal(new[] { "POS", "BAEMIN", "YOGIYO" }, Core.ShopInfo.OrderReceiptPathList.Select(c => c.Code));
            Assert.Equal("1.1.0", Core.ShopInfo.ClientVersion.ClientVersion);
            Assert.EndsWith("logo_128.ico", Core.ShopInfo.LogoImgUrls.LogoIco128Path);
            // The server records the client's MAC address in dashed form with each login.
            Assert.Equal("00-11-22-33-44-55", (string)Server.Store["logins"].Last["userMacAddress"]);

            var refused = Refused(() => SignIn("wrong"));
            // A wrong password must be a plain refusal, not the token-refresh failure, and it must
            // leave no token behind.
            Assert.IsNotType<RestApiRefreshException>(refused);
            Assert.Equal("LOGIN_FAILED", refused.Code);
            Assert.Equal(string.Empty, Core.ApiToken);
        }

        [Fact]
        public void An_expired_token_raises_the_expiry_event_and_the_state_change_fails()
        {
            var order = Deliver();
            Server.ExpireTokens();
            int expired = 0;
            EventHandler handler = (s, e) => expired++;
            Core.OnAuthenticationExpired += handler;
            try
            {
                // With expired tokens the state change returns false instead of throwing.
                Assert.False(Core.EditOrderState(order, OrderState.PickUp));
            }
            finally
            {
                // Removed in finally so a failed assert can't leave the counter attached to the
                // shared Core.
                Core.OnAuthenticationExpired -= handler;
            }
            // The expiry event must fire exactly once for the one failed call.
            Assert.Equal(1, expired);
        }

        [Fact]
        public void ChangePassword_needs_the_current_one_and_Logout_ends_the_session()
        {
            Assert.Equal("PASSWORD_MISMATCH", Refused(() => Core.ChangePassword("wrong", "newpass1")).Code);
            Core.ChangePassword("pass1234", "newpass1");

            Core.Logout();
            // Once logged out, calls fail with the refresh exception because no session is left to
            // renew.
            Assert.IsType<RestApiRefreshException>(Record.Exception(() => Core.GetOrderList()));

            // The old password stops working as soon as the change succeeds.
            Assert.Equal("LOGIN_FAILED", Refused(() => SignIn("pass1234")).Code);
            SignIn("newpass1");
            Assert.Empty(Core.GetOrderList());
        }

        [Fact]
        public void Shop_info_shows_unpaid_cash_once_a_finished_delivery_overdraws_the_balance()
        {
            Assert.True(Core.GetTotalShopInfo());
            Assert.Equal(200, Core.ShopInfo.ShopAccountBalance);
            Assert.False(Core.CheckExistUnpayCash());
            Assert.Equal(2, Core.ExtraCharge.Count);
            Assert.Equal(5, Core.DeliveryCallTrafficData.ShopPickupRequestTimeList.Count);

            var first = Deliver();
            var second = Deliver(nonhyeon: false);
            Assert.True(Core.EditOrderState(first, OrderState.Complete));   // pays 4,000 + 500 + 450 VAT from 200

            Assert.True(Core.GetTotalShopInfo());
            // 200 − (4,000 + 500 + 450) = −4,750, reported as 4,750 unpaid.
            Assert.Equal(4750, Core.ShopInfo.UnpayCash);
            Assert.True(Core.CheckExistUnpayCash());
            Assert.Equal(4750, Core.GetUnpayHistory().Single().UnpayCashTotalCost);

            // While cash is unpaid Core refuses, without asking the server, to finish or take orders.
            Assert.False(Core.EditOrderState(second, OrderState.Complete));
            // The order is still Receive, which shows the refused change never reached the server.
            Assert.Equal(OrderState.Receive, Core.GetOrderDetail(new OrderInfo { OrderIdx = second.OrderIdx }).OrderState);
            // Deliver gives null when Core refuses to take the order.
            Assert.Null(Deliver());
        }

        [Fact]
        public void Shop_settings_delivery_areas_and_the_external_order_state_are_read_back()
        {
            Core.GetShopMyInfo();
            Assert.Equal("한빛치킨 역삼점", Core.ShopInfo.ShopName);

            Core.SetInterworkOrderState(ExternalOrderDefaultState.Receive);
            Core.GetTotalShopInfo();
            // The setting is read back from GetTotalShopInfo, not from what the setter stored
            // locally.
            Assert.Equal(ExternalOrderDefaultState.Receive, Core.ShopInfo.ExternalOrderDefaultState);

            var areas = Core.GetDeliveryAllowData();
            Assert.Equal(new[] { "역삼동", "논현동" }, areas.Select(a => a.DeliveryAllowAddressEupmyeondong));
            var buildings = Core.GetDeliveryAllowDetailData(areas[1]);
            Assert.Equal(new[] { "논현빌딩", "논현아파트" }, buildings.Select(b => b.DeliveryLocBuildName));
            Assert.Equal("논현1동", Core.GetAddressCode(buildings[1]).AddressHName);

            // An area seq the server doesn't know comes back as a NOT_FOUND refusal.
            Assert.Equal("NOT_FOUND", Refused(() => Core.GetDeliveryAllowDetailData(new DeliveryAllowData { DeliveryAllowSeq = "9" })).Code);
        }
    }
}
