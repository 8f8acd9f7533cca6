using System;
using System.Linq;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Api
{
    public class MoneyTests : ApiTestBase
    {
        static readonly DateTime March10 = new DateTime(2025, 3, 10), March11 = new DateTime(2025, 3, 11);

        public MoneyTests(ApiFixture fixture) : base(fixture) { }

        [Fact]
        public void Statistics_and_histories_are_computed_from_the_stored_orders_and_cash_moves()
        {
            var income = Core.GetIncomeGraphData(March10, March11, true);
            var delivery = income.OrderWorkType.Single(i => i.CriteriaType == "DELIVERY");
            // The two stored delivery orders of March 10–11 total 43,000 in food and 8,000 in
            // charges.
            Assert.Equal(new[] { 2, 43000, 8000 }, new[] { delivery.TotalCallCount, delivery.TotalOrderFoodCost, delivery.TotalDeliveryCost });
            Assert.Equal(new[] { "SHOP", "ADMIN", "BAEMIN", "YOGIYO" }, income.OrderRoute.Select(i => i.CriteriaType));

            var sales = Core.GetSalesStat(March10, March11, false);
            Assert.Equal(new[] { 2, 43000, 1, 12000 }, new[] { sales[0].DeliveryCount, sales[0].DeliverySum, sales[1].TakeoutCount, sales[1].TakeoutSum });
            var deliveryStat = Core.GetDeliveryStat(March10, March11, true).Single();
            Assert.Equal(new[] { 3500, 4500 }, new[] { deliveryStat.ShopSum, deliveryStat.BaeminSum });

            var cash = Core.GetCashHistory(new DateTime(2025, 3, 1), new DateTime(2025, 3, 31));
            Assert.Equal(new[] { 1, 20000, 3, 19800 }, new[] { cash.DepositInfo.DepositTotalCount, cash.DepositInfo.DepositTotalAmount, cash.DepositInfo.WithdrawTotalCount, cash.DepositInfo.WithdrawTotalAmount });
            // Cash moves come newest first.
            Assert.Equal(new long[] { 4, 3, 2, 1 }, cash.CashHistory.Select(c => c.CashSeq));
            // "W" keeps withdrawals only: the three counted above.
            Assert.Equal(3, Core.GetCashHistory(new DateTime(2025, 3, 1), new DateTime(2025, 3, 31), "W").CashHistory.Count);

            var vat = Core.GetIssueVatData(new DateTime(2025, 3, 1)).Single();
            // VAT is 10% of the 8,000 delivery charges, giving 800. The supply total is 8,000 +
            // 10,000 management cost = 18,000.
            Assert.Equal(new[] { 8000, 800, 10000, 18000 }, new[] { vat.OrderDeliveryChargeSupplyCost, vat.OrderDeliveryChargeVatCost, vat.ManageCostMonthlySupplyCost, vat.TotalCashSupplyCost });
            Assert.Empty(Core.GetUnpayHistory());

            Deliver();
            var today = Core.GetTodayTotalOrderInfo(true);
            // Only the order just registered is today's: 20,000 food, 4,000 + 500 charge.
            Assert.Equal(new[] { 1, 20000, 4500 }, new[] { today.TotalCallCount, today.TotalOrderFoodCost, today.TotalDeliveryCost });

            // A range that ends before it starts is refused.
            Assert.Equal("INVALID_DATE_RANGE", Refused(() => Core.GetSalesStat(March11, March10, true)).Code);
        }

        [Fact]
        public void A_card_top_up_is_refused_as_unpaid_until_approval_is_switched_on()
        {
            var card = new CardDepositInfo { CardNo = "9410123456781234", ExpireMonth = 7, ExpireYear = 29, CardPw = "12", Birthday = "900101", UserName = "홍길동", Amount = 10000 };
            Assert.Equal("PAYMENT_NOT_APPROVED", Refused(() => Core.SetCardDeposit(card)).Code);
            Assert.Empty(Core.GetCardDepositHistoryData(DateTime.Today));

            Server.CardDepositApproval = true;
            Core.SetCardDeposit(card);
            // The commission is 350 of 10,000 (3.5%), so 9,650 is deposited. The balance of 9,850
            // means 200 stood before.
            Assert.Equal(new[] { 350, 9650, 9850 }, new[] { Core.CardDepositResponse.CommissionAmount, Core.CardDepositResponse.DepositAmount, Core.ShopInfo.ShopAccountBalance });
            // The check counts the full 10,000, not the net deposit.
            Assert.Equal(10000, Core.GetCardDepositCheck().TotalDepositAmount);
            var history = Core.GetCardDepositHistoryData(DateTime.Today).Single();
            Assert.Equal(new[] { 10000, 350 }, new[] { history.TotalCost, history.CommissionCost });

            card.Amount = 2000000;
            // The same card is refused once the amount exceeds the deposit limit.
            Assert.Equal("DEPOSIT_LIMIT", Refused(() => Core.SetCardDeposit(card)).Code);
        }
    }
}
