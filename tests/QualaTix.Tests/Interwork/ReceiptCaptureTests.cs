using System.Collections.Generic;
using System.Linq;
using System.Text;
using QualaTix.Interwork.Models;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Interwork
{
    public class ReceiptCaptureTests
    {
        /// <summary>Feeds bytes into SerialMonitoring's own receive path, as a port reader does.</summary>
        private sealed class FedMonitor : SerialMonitoring
        {
            public readonly List<byte[]> Receipts = new List<byte[]>();
            public readonly List<string> Texts = new List<string>();

            public FedMonitor() : base(new InterworkPrinterInfo())
            {
                OnInterworkReceiptOrderReceive += (s, paths, text, data) => { Texts.Add(text); Receipts.Add(data); };
            }

            /// <summary>
            /// No port is opened; bytes arrive only through Feed.
            /// </summary>
            public override void Connect() { }
            public void Feed(byte[] data) => ReceiveSerialData(data);
            public int CutAtEnd(byte[] data) => CheckCutCommandBySerialEndData(data, data.Length);
        }

        /// <summary>
        /// In euc-kr a Korean syllable is two bytes, so every byte count here is of the encoded
        /// text.
        /// </summary>
        private static byte[] Bytes(string text) => Encoding.GetEncoding("euc-kr").GetBytes(text);

        [Fact]
        public void ReceiptIsCutAtGsVAndTheRestIsKept()
        {
            using (var monitor = new FedMonitor())
            {
                // 29, 86 is GS V. Mode 66 takes one more byte, here 65, and the receipt ends after
                // it.
                byte[] first = Bytes("\u001B@주문 1\r\n").Concat(new byte[] { 29, 86, 66, 65 }).ToArray();
                // "다음" follows the cut in the same chunk. It must stay buffered as the start of
                // the next receipt.
                monitor.Feed(first.Concat(Bytes("다음")).ToArray());

                Assert.Single(monitor.Receipts);
                // The receipt keeps its raw bytes, ESC @ and the cut included.
                Assert.Equal(first, monitor.Receipts[0]);

                monitor.Feed(Bytes(" 주문\r\n").Concat(new byte[] { 27, 105 }).ToArray());
                Assert.Equal(2, monitor.Receipts.Count);
                // The held "다음" joins this chunk, "\r\n" becomes "\n", and ESC i (27, 105) ends a
                // receipt too.
                Assert.Equal("다음 주문\n", monitor.Texts[1]);

                // A cut whose mode byte comes in the next chunk ends the receipt once it arrives.
                monitor.Feed(Bytes("셋째\r\n").Concat(new byte[] { 29, 86 }).ToArray());
                Assert.Equal(2, monitor.Receipts.Count);
                monitor.Feed(new byte[] { 66, 65 });
                Assert.Equal(Bytes("셋째\r\n").Concat(new byte[] { 29, 86, 66, 65 }), monitor.Receipts[2]);
            }
        }

        [Fact]
        public void CutIsLookedForOnlyInTheLastTenBytes()
        {
            using (var monitor = new FedMonitor())
            {
                byte[] cutEarly = new byte[] { 29, 86, 65 }.Concat(Enumerable.Repeat((byte)'a', 20)).ToArray();
                byte[] cutLate = Enumerable.Repeat((byte)'a', 20).Concat(new byte[] { 29, 86, 65, 3 }).ToArray();

                // The cut lies 20 bytes before the end, outside the last ten.
                Assert.Equal(-1, monitor.CutAtEnd(cutEarly));
                // Mode 65 takes one byte after it (3), so the cut ends at byte 24, the whole
                // length.
                Assert.Equal(24, monitor.CutAtEnd(cutLate));
                // The byte that mode 65 needs has not come yet, so no cut is found.
                Assert.Equal(-1, monitor.CutAtEnd(new byte[] { 29, 86, 65 }));
            }
        }

        [Fact]
        public void ConvertSerialDataStripsPrinterCommandsAndRasterImages()
        {
            using (var monitor = new FedMonitor())
            {
                byte[] raster = new byte[] { 29, 118, 48, 0, 1, 0, 1, 0, 0xFF, 0 };
                byte[] data = Bytes("\u001Ba1\u001B!8가게\r\n").Concat(raster).Concat(Bytes("\u001DV합계 9,000\r\n")).ToArray();

                // The printer commands, their arguments and the raster block all go. Only the text
                // stays, with "\r\n" turned into "\n".
                Assert.Equal("가게\n합계 9,000\n", monitor.ConvertSerialData(data));
            }
        }

        [Fact]
        public void BufferHoldsExactly64KAndRefusesMore()
        {
            using (var monitor = new FedMonitor())
            {
                // Exactly 65536 bytes with no cut fill the buffer without ending a receipt. One
                // byte more throws.
                monitor.Feed(Enumerable.Repeat((byte)'a', 65536).ToArray());
                Assert.Empty(monitor.Receipts);
                Assert.Throws<InterworkException>(() => monitor.Feed(new[] { (byte)'b' }));
            }
        }
    }
}
