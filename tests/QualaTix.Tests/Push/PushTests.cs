using System;
using System.IO;
using System.Linq;
using System.Threading;
using QualaTix.Tests.Api;
using QualaTix.Tests.Mqtt;
using QualaTix.ViewModels;
using Xunit;

namespace QualaTix.Tests.Push
{
    /// <summary>
    /// Signed in to the API stand-in, the main window connects the shop's push client to the test broker
    /// (the seed's broker list); pushes are published to the shop's topic as the server would. Under Mono
    /// the screen side of a push (Dispatcher, windows) cannot load; what comes before it is checked here.
    /// </summary>
    public class PushTests : ApiTestBase, IClassFixture<MqttBroker>, IDisposable
    {
        private readonly MainWindowVM _mainWindow;

        public PushTests(ApiFixture fixture) : base(fixture)
        {
            _mainWindow = new MainWindowVM();
            // The main window connects the push client itself; the test only waits for it.
            Assert.True(WaitFor(() => Core.MqttClient.IsConnected), "the push client did not connect");
        }

        public void Dispose()
        {
            _mainWindow.Dispose();
            Core.Logout();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // At most 100 × 100 ms = 10 s. The condition is then checked once more for the result.
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
            return condition();
        }

        /// <summary>
        /// data is placed as raw JSON, so it must itself be a JSON value.
        /// </summary>
        private static string Push(string action, string data) => "{\"meta\":{\"action\":\"" + action + "\"},\"data\":" + data + "}";

        private static string TodayLog()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "QualaTix" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            // FileShare.ReadWrite lets the log be opened while another handle still writes to it.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void OrderEditPush_ReadsTheOrdersAgainKeepsTheOrderForItsWindowAndAsksForItsSound()
        {
            var order = Deliver();
            Server.Store["orders"].Single(o => (string)o["order_idx"] == order.OrderIdx)["order_food_cost"] = 21000;
            Assert.DoesNotContain(Core.OrderList, item => item.OrderIdx == order.OrderIdx && item.OrderFoodCost == 21000);

            // Pushes go to the topic named by the shop's ShopIdx.
            MqttBroker.Publish(Core.ShopInfo.ShopIdx, Push("ORDER_EDIT", "{\"orderIdx\":\"" + order.OrderIdx + "\"}"));

            Assert.True(WaitFor(() => Core.NotifyOrderInfo?.OrderIdx == order.OrderIdx), "the order push was not handled");
            Assert.Equal(21000, Core.OrderList.Single(item => item.OrderIdx == order.OrderIdx).OrderFoodCost);
            // The order kept for the window is the very instance held in OrderList.
            Assert.Same(Core.NotifyOrderInfo, Core.OrderList.Single(item => item.OrderIdx == order.OrderIdx));
            Assert.Contains("MQTT 수신 [ORDER_EDIT] 알림 : OrderEdit, OrderIdx : " + order.OrderIdx, TodayLog());
        }

        [Fact]
        public void CashMovePush_KeepsTheAlarmTheAlarmWindowShows()
        {
            MqttBroker.Publish(Core.ShopInfo.ShopIdx, Push("CASH_MOVE", "{\"alarmType\":\"CASH_MOVE\",\"orderIdx\":\"1001\",\"fromUserType\":\"RIDER\",\"fromUserName\":\"김기사\","
                + "\"messageUserIdx\":\"R7\",\"cost\":3300,\"cashMoveDatetime\":\"2025-03-10 12:30:00\"}"));

            Assert.True(WaitFor(() => Core.ShowMqttAlarm?.Cost == 3300), "the cash-move push was not handled");
            Assert.Equal("R7", Core.ShowMqttAlarm.MessageUserIdx);
            // The date string must arrive parsed into a DateTime.
            Assert.Equal(new DateTime(2025, 3, 10, 12, 30, 0), Core.ShowMqttAlarm.CashMoveDatetime);
        }

        [Fact]
        public void RepeatedPushIsDropped()
        {
            int chats = Core.ChattingCount;
            // A new Guid keeps the message from matching the last payload of an earlier test.
            string message = Push("MESSAGE", "{\"chattingRoomSeq\":\"1\",\"chattingRoomMessageSeq\":\"" + Guid.NewGuid().ToString("N") + "\"}");

            // The alarm after the repeat marks that both messages before it were taken in.
            MqttBroker.Publish(Core.ShopInfo.ShopIdx, message, message, Push("CASH_MOVE", "{\"alarmType\":\"CASH_MOVE\",\"cost\":4400}"));

            Assert.True(WaitFor(() => Core.ShowMqttAlarm?.Cost == 4400), "the pushes were not handled");
            // The two identical messages count once.
            Assert.Equal(chats + 1, Core.ChattingCount);
        }
    }
}
