using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using QualaTix.Core;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Core
{
    /// <summary>Tests that use the shared BrideVexCore.Instance run one at a time.</summary>
    [CollectionDefinition("BrideVexCore", DisableParallelization = true)]
    public class BrideVexCoreCollection
    {
    }

    [Collection("BrideVexCore")]
    public class BrideVexCoreTests
    {
        [Fact]
        public void ConvertEnumWritesTheApiNamesThatTheConverterReadsBack()
        {
            Assert.Equal("PICK_UP", BrideVexCore.ConvertEnum(OrderState.PickUp));
            Assert.Equal("SHOW_RECEIVE_MAIN", BrideVexCore.ConvertEnum(ExternalOrderDefaultState.ShowReceiveMain));
            // Only the spelling of this name is pinned, not its case.
            Assert.Equal("customer_tel_no", BrideVexCore.ConvertEnum(CustomerSearchKeyType.CustomerTelNo).ToLower());
            Assert.Equal("VIRTUAL_PORT", BrideVexCore.ConvertEnum(QualaTix.Interwork.Models.InterworkType.VirtualPort));

            // Every OrderState must survive the write-then-read round trip, so a member added
            // without an API name fails here.
            foreach (OrderState state in Enum.GetValues(typeof(OrderState)))
            {
                var order = JTokenConverter<OrderInfo>.Convert(new JObject { { "order_state", BrideVexCore.ConvertEnum(state) } });
                Assert.Equal(state, order.OrderState);
            }
        }

        [Fact]
        public void WindowsVersionIsNamedFromTheOsVersion()
        {
            Version version = Environment.OSVersion.Version;
            var names = new Dictionary<string, string>
            {
                { "6.0", "Windows Vista" }, { "6.1", "Windows 7" }, { "6.2", "Windows 8" }, { "6.3", "Windows 8.1" },
                { "5.0", "Windows 2000" }, { "5.1", "Windows XP" }, { "5.2", "Windows XP 64bit" },
            };
            // Windows 10 and 11 both report major version 10, so they share one name; unlisted
            // versions fall back to OSVersion.ToString().
            string expected = version.Major == 10 ? "Windows 10/11"
                : names.TryGetValue(version.Major + "." + version.Minor, out string name) ? name
                : Environment.OSVersion.ToString();

            Assert.Equal(expected, BrideVexCore.Instance.GetWindowsVersion());
        }

        [Fact]
        public void WmCopyDataEmptyGivesSyntaxErrorBadJsonIsDroppedCallManagerNumberIsListed()
        {
            BrideVexCore core = BrideVexCore.Instance;
            var statuses = new List<InterworkReceiveStatus>();
            int refreshes = 0;
            RequestShowInterworkReceiveStatus onStatus = (sender, status) => statuses.Add(status);
            EventHandler onRefresh = (sender, e) => refreshes++;
            core.OnRequestShowInterworkReceiveStatus += onStatus;
            core.OnRequestRefresh += onRefresh;
            try
            {
                // Counted first because the shared instance may already hold entries from other
                // tests.
                int listed = core.OrderReceiveList.Count;

                core.RegisterWmCopyData("", false);
                // An empty payload is reported as SyntaxError.
                Assert.Equal(InterworkReceiveStatus.SyntaxError, Assert.Single(statuses));

                core.RegisterWmCopyData("{\"wmCopydataType\":", false);
                // Truncated JSON is dropped silently: no status is shown and nothing is listed.
                Assert.Single(statuses);
                Assert.Equal(listed, core.OrderReceiveList.Count);

                core.RegisterWmCopyData("{\"wmCopydataType\":\"KT_CALL_MANAGER\",\"callNumber\":\"01098765432\"}", false);
                Assert.Equal(listed + 1, core.OrderReceiveList.Count);
                Assert.Equal("01098765432", core.OrderReceiveList.Last().OrderDestinationTelNo);
                // A call-manager number is listed as a new order and raises exactly one refresh.
                Assert.Equal(1, refreshes);
                Assert.Single(statuses);
            }
            finally
            {
                // Both handlers are removed so they don't keep counting in later tests on the
                // shared instance.
                core.OnRequestShowInterworkReceiveStatus -= onStatus;
                core.OnRequestRefresh -= onRefresh;
            }
        }
    }
}
