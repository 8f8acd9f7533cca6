using System;
using System.Linq;
using QualaTix.Models;
using QualaTix.Tests.Api;
using QualaTix.ViewModels;
using QualaTix.ViewModels.Properties;
using Xunit;

namespace QualaTix.Tests.ViewModels
{
    /// <summary>The statistics and customer pages' view models, signed in to the API stand-in as the program is.</summary>
    public class StatisticsAndCustomerTests : ApiTestBase
    {
        public StatisticsAndCustomerTests(ApiFixture fixture) : base(fixture) { }

        /// <summary>Through the delivery statistics page: the sales page's ButtonAction names WPF's Application, so it can't run under Mono.</summary>
        [Fact]
        public void IsoAndTaxButtons_SaveTheSettingAndLoadTheRowsAgainUnderIt()
        {
            // Before the stand-in's tax day starts (06:00), so it counts on March 11 as an ISO day and on March 10 as a tax day.
            Server.Store["orders"].Single(o => (string)o["order_idx"] == "1001")["order_reg_datetime"] = "2025-03-11 03:00:00";
            var vm = new DeliveryStatisticsVM { SearchStartDate = new DateTime(2025, 3, 11), SearchEndDate = new DateTime(2025, 3, 11) };
            // The setting is persisted, so the value in force before the test is kept here and
            // restored in the finally block; otherwise later tests would inherit it.
            bool saved = Settings.Default.IsStatisticsIso;
            try
            {
                vm.ButtonCommand.Execute("IsIso");
                // Reloading re-reads the stored settings, so the assert shows the button saved the
                // value rather than only changing it in memory.
                Settings.Default.Reload();
                Assert.True(Settings.Default.IsStatisticsIso);
                Assert.Equal(3500, vm.DeliveryStatisticsDataList.Single().ShopSum);

                vm.ButtonCommand.Execute("IsTax");
                Settings.Default.Reload();
                Assert.False(Settings.Default.IsStatisticsIso);
                // Under tax days the order belongs to March 10, outside the one-day range.
                Assert.Empty(vm.DeliveryStatisticsDataList);
            }
            finally
            {
                Settings.Default.IsStatisticsIso = saved;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void CustomerPage_OpensTenToAPageAndGoesToTheNext()
        {
            // These asserts take eleven customers in all: ten on page one, one on page two.
            for (int i = 0; i < 9; i++)
                Core.AddOrEditCustomer(new Customer { CustomerName = "고객" + i, CustomerTelNo = "0107777000" + i, CustomerLastUseDate = new DateTime(2025, 3, 1) });

            var vm = new CustomerManagementVM();
            Assert.Equal(10, vm.CustomersInfo.CustomerList.Count);

            vm.ButtonCommand.Execute("CustomerPageUp");
            Assert.Equal(2, vm.CustomersInfo.CurPage);
            Assert.Single(vm.CustomersInfo.CustomerList);
        }
    }
}
