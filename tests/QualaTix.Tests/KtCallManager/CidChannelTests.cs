using System;
using System.Threading.Tasks;
using QualaTix.KtCallManager.Transport;
using QualaTix.Tests.Api;
using Xunit;

namespace QualaTix.Tests.KtCallManager
{
    public class CidChannelTests
    {
        /// <summary>
        /// The helper hosts the service, the shop program connects through the client's heartbeat, and a
        /// caller's number crosses to the shop program's event. Mono delivers the callback but its
        /// net.tcp duplex hands the callback's reply to the service dispatcher, so the server-side
        /// call is not awaited here.
        /// </summary>
        [Fact]
        public async Task CidNumberReachesTheShopProgramsClient()
        {
            // A free port, so the service does not clash with another listener.
            int port = ApiFixture.FreePort();
            var server = new KtCallManagerServer { WcfServicePort = port, WcfServiceName = "KtCallManagerTest" };
            var client = new KtCallManagerClient { WcfClientAddress = "127.0.0.1", WcfClientPort = port, WcfClientName = "KtCallManagerTest" };
            var received = new TaskCompletionSource<string>();
            try
            {
                server.Initialize();
                client.KtCallManagerCidEvent += (sender, number) => received.TrySetResult(number);
                client.Initialize();
                // The heartbeat's first WcfClientAlive registers the callback channel.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => server.WcfCallback != null, TimeSpan.FromSeconds(10)));

                var callback = server.WcfCallback;
                // The call runs on its own task, so a call that never returns cannot hold up the
                // test.
                Task.Run(() => callback.SendCidData("01012345678"));

                // The 10 s delay turns a lost callback into a failed assert instead of a hung
                // test.
                Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(TimeSpan.FromSeconds(10))));
                Assert.Equal("01012345678", await received.Task);
            }
            finally
            {
                // The client goes first, while the service it is linked to still runs.
                client.Dispose();
                server.Dispose();
            }
        }
    }
}
