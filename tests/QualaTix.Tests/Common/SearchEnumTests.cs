using QualaTix.Common;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Common
{
    public class SearchEnumTests
    {
        [Fact]
        public void FindsByNameElseFallsBack()
        {
            // Names match in any case; unknown names and numeric strings give the fallback, and
            // null gives the default.
            Assert.Equal(OrderListColumn.OrderVat, SearchEnum<OrderListColumn>.FindForString("ordervat", OrderListColumn.None));
            Assert.Equal(OrderListColumn.None, SearchEnum<OrderListColumn>.FindForString("VAT_OLD", OrderListColumn.None));
            Assert.Equal(OrderListColumn.None, SearchEnum<OrderListColumn>.FindForString("3", OrderListColumn.None));
            Assert.Equal(default(LogLevel), SearchEnum<LogLevel>.FindForString(null));
        }
    }
}
