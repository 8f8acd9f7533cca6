using System.Collections.Concurrent;
using System.Text;
using QualaTix.Interwork;
using QualaTix.Interwork.Models;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Interwork
{
    public class CidEquipmentTests
    {
        [Fact]
        public void CallersNumberFromTheDeviceReachesTheOrderEvent()
        {
            using (var pty = new PtyPair())
            using (var orderInterwork = new OrderInterwork())
            {
                // Lets the test wait up to 5 s for the order event without a fixed sleep.
                var orders = new BlockingCollection<OrderInfo>();
                object sender = null;
                orderInterwork.OnInterworkOrderReceive += (s, order) => { sender = s; orders.Add(order); };

                orderInterwork.ConnectCid(pty.Port, CidEquipmentType.CallStar1);
                // The device line carries the number with dashes, which must be stripped before it
                // reaches the order.
                pty.Write(Encoding.ASCII.GetBytes("1 010-1234-5678\r\n"));

                Assert.True(orders.TryTake(out OrderInfo received, 5000));
                Assert.Equal("01012345678", received.OrderDestinationTelNo);
                // The sender must be the CID interwork, not the device port.
                Assert.Equal(InterworkType.CidEquipment, ((InterworkBase)sender).InterworkType);
            }
        }
    }
}
