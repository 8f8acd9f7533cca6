using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Models
{
    public class CashHistoryTests
    {
        [Fact]
        public void DepositIsPositiveAndWithdrawalNegative()
        {
            var deposit = new CashHistory { CashGubun = CashGubunType.D, CashTotalCost = 12000 };
            var withdrawal = new CashHistory { CashGubun = CashGubunType.W, CashTotalCost = 3500 };

            // The sign comes from the kind: D is a deposit, W a withdrawal. The string adds
            // thousands separators and 원.
            Assert.Equal(12000, deposit.SignCashTotalCost);
            Assert.Equal("입금", deposit.CashGubunString);
            Assert.Equal("+12,000원", deposit.CashTotalCostString);

            Assert.Equal(-3500, withdrawal.SignCashTotalCost);
            Assert.Equal("출금", withdrawal.CashGubunString);
            Assert.Equal("-3,500원", withdrawal.CashTotalCostString);
        }
    }
}
