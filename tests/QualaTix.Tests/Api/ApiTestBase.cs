using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Stubs;
using Xunit;

namespace QualaTix.Tests.Api
{
    /// <summary>One API stand-in for the Api tests. They share BrideVexCore.Instance, so they run alone, one at a time.</summary>
    [CollectionDefinition("Api", DisableParallelization = true)]
    public class ApiCollection : ICollectionFixture<ApiFixture> { }

    /// <summary>
    /// One server serves the whole Api collection. It starts once on a free port and stops when the
    /// collection is disposed.
    /// </summary>
    public class ApiFixture : IDisposable
    {
        public ApiServer Server { get; } = new ApiServer();

        public ApiFixture()
        {
            Server.Start(FreePort());
        }

        /// <summary>A loopback port no one listens on now.</summary>
        internal static int FreePort()
        {
            // Port 0 makes the OS choose an unused port. The probe stops so the server can bind
            // that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose() => Server.Stop();
    }

    /// <summary>Each test starts from the seeded store, signed in as the program does (SetApiAddress, then Login).</summary>
    [Collection("Api")]
    public abstract class ApiTestBase
    {
        protected readonly ApiServer Server;
        protected readonly BrideVexCore Core = BrideVexCore.Instance;

        protected ApiTestBase(ApiFixture fixture)
        {
            Server = fixture.Server;
            // Core is one shared instance, so the seeded store, the API address and the sign-in
            // are all set again for every test.
            Server.Reset();
            Core.SetApiAddress(Server.BaseAddress + "/");
            SignIn("pass1234");
        }

        protected void SignIn(string password) =>
            Core.Login("shop01", password, "127.0.0.1", "00-11-22-33-44-55", "test-pc", "1.1.0", "api-key".ToEncrypt());

        /// <summary>Registers a delivery order to a seeded address: 논현동 (4,000 + 500 area extra) or 역삼동 (the shop's default 3,500).</summary>
        protected OrderInfo Deliver(bool nonhyeon = true, OrderState state = OrderState.Receive) => Core.RegisterOrder(new OrderInfo
        {
            OrderWorkType = OrderWorkType.Delivery, OrderState = state, OrderRoute = OrderRoute.Shop, OrderFoodPaymentType = OrderFoodPaymentType.Cash,
            OrderDestinationJibunAddress = nonhyeon ? "서울 강남구 논현동 202-1" : "서울 강남구 역삼동 736-1", OrderDestinationJibunAddressSub = "101호",
            OrderDestinationAddressCode = nonhyeon ? "1168010800" : "1168010100", OrderDestinationAddressType = "B",
            OrderDestinationLat = nonhyeon ? 37.5105 : 37.5009, OrderDestinationLng = nonhyeon ? 127.0330 : 127.0371,
            OrderDestinationTelNo = "01099990000", OrderFoodCost = 20000, OrderDeliveryTime = 30,
        });

        /// <summary>A receipt as a POS prints it to the virtual port, ended by a cut.</summary>
        protected static byte[] Receipt(string address, string telNo)
        {
            string text = "\u001B@\u001Ba1[배달 주문서]\r\n\u001Ba0주소: " + address + "\r\n연락처: " + telNo + "\r\n후라이드 1 18,000\r\n합계 18,000원\r\n";
            return Encoding.GetEncoding("euc-kr").GetBytes(text).Concat(new byte[] { 29, 86, 66, 0 }).ToArray();
        }

        /// <summary>The stored order with this telephone number, waited for up to five seconds; null if none came.</summary>
        protected JToken WaitForOrder(string telNo)
        {
            // 100 polls 50 ms apart make the five seconds (100 × 50 = 5,000 ms).
            for (int i = 0; i < 100; i++)
            {
                var order = Server.Store["orders"].FirstOrDefault(o => (string)o["order_destination_tel_no"] == telNo);
                if (order != null)
                {
                    return order;
                }
                Thread.Sleep(50);
            }
            return null;
        }

        /// <summary>
        /// Record.Exception gives null when nothing is thrown, and IsAssignableFrom then fails. So
        /// a call that succeeds fails the test.
        /// </summary>
        protected static RestApiException Refused(Action call) => Assert.IsAssignableFrom<RestApiException>(Record.Exception(call));
    }
}
