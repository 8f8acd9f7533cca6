using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QualaTix.Core;
using QualaTix.Interwork.Models;
using QualaTix.Models;
using QualaTix.Tests.Api;
using Xunit;

namespace QualaTix.Tests.Interwork
{
    /// <summary>A POS prints a receipt to the virtual port; Core registers it with the API as a receipt order.</summary>
    public class ReceiptOrderTests : ApiTestBase, IDisposable
    {
        private readonly PtyPair _pty = new PtyPair();
        private readonly BlockingCollection<InterworkReceiveStatus> _statuses = new BlockingCollection<InterworkReceiveStatus>();
        private readonly RequestShowInterworkReceiveStatus _onStatus;

        public ReceiptOrderTests(ApiFixture fixture) : base(fixture)
        {
            // Kept in a field, so Dispose removes the very delegate that was added.
            _onStatus = (s, status) => _statuses.Add(status);
            Core.OnRequestShowInterworkReceiveStatus += _onStatus;

            // Interwork is set up before the virtual port list is given and the port is connected.
            Core.InitializationInterwork();
            Core.OrderInterwork.SetVirtualPortInterworks(new List<InterworkPrinterInfo>
            {
                new InterworkPrinterInfo { IsUse = true, VirtualPort = _pty.Port, OrderAccessPathCode = new CommonCode("BAEMIN", "배달의민족") }
            });
            Core.OrderInterwork.ConnectVirtualPort();
        }

        public void Dispose()
        {
            // Interwork is closed before the pty pair, while the link it opened still exists.
            Core.DisposeInterworkAll();
            Core.OnRequestShowInterworkReceiveStatus -= _onStatus;
            _pty.Dispose();
        }

        [Fact]
        public void ReceiptPrintedToTheVirtualPortBecomesAReceiptOrder()
        {
            _pty.Write(Receipt("서울 강남구 테헤란로 201 5층", "010-4444-5555"));

            var order = WaitForOrder("010-4444-5555");
            Assert.NotNull(order);
            Assert.Equal("RECEIPT", (string)order["order_link_method"]);
            Assert.Equal("VIRTUAL_PORT", (string)order["access_type"]);
            Assert.Equal(_pty.Port, (string)order["port_name"]);
            Assert.Equal(18000, (int)order["order_food_cost"]);
            // Take has no timeout, so if no status is raised the test blocks.
            Assert.Equal(InterworkReceiveStatus.Receiving, _statuses.Take());
        }

        [Fact]
        public void ReceiptWithoutACutBecomesAReceiptOrderAfterAQuietSpell()
        {
            byte[] receipt = Receipt("서울 강남구 테헤란로 201 5층", "010-2323-4545");
            // The last four bytes, the cut, are left off, so only the quiet spell can end the
            // receipt.
            _pty.Write(receipt.Take(receipt.Length - 4).ToArray());

            // The sleep lets the quiet spell pass before the order is looked for.
            Thread.Sleep(4000);
            Assert.NotNull(WaitForOrder("010-2323-4545"));
        }

        [Fact]
        public void ReceiptPrintedToTheVirtualPortIsPassedOnToItsOutputPrinter()
        {
            // A name holding "COM" makes the output printer open it as a serial port.
            using (var printer = new PtyPair("COM7"))
            {
                List<byte> printed = printer.StartReading();
                // Replaces the port list with one that also names an output port, then connects
                // again.
                Core.OrderInterwork.SetVirtualPortInterworks(new List<InterworkPrinterInfo> { new InterworkPrinterInfo { IsUse = true, VirtualPort = _pty.Port, OutputPort = printer.Port } });
                Core.OrderInterwork.ConnectVirtualPort();
                byte[] receipt = Receipt("서울 강남구 테헤란로 201 5층", "010-8888-9999");

                _pty.Write(receipt);

                // Polls for up to 5 s until as many bytes have arrived as were written. The
                // compare then holds the lock that the reader fills the list under.
                for (int i = 0; i < 100 && printed.Count < receipt.Length; i++) Thread.Sleep(50);
                lock (printed) Assert.Equal(receipt, printed.ToArray());
            }
        }

        [Fact]
        public void ReceiptTheApiMarksNonTargetGivesNonTargetStatus()
        {
            _pty.Write(Receipt("서울 강남구 삼성동 159", "010-6666-7777"));

            // Each status must come within 5 s: Receiving first, then NonTarget.
            Assert.True(_statuses.TryTake(out var received, 5000));
            Assert.Equal(InterworkReceiveStatus.Receiving, received);
            Assert.True(_statuses.TryTake(out var refused, 5000));
            Assert.Equal(InterworkReceiveStatus.NonTarget, refused);
            Assert.DoesNotContain(Server.Store["orders"], o => (string)o["order_destination_tel_no"] == "010-6666-7777");
        }
    }
}
