using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Tests.Interwork;
using Xunit;

namespace QualaTix.Tests.Core
{
    [Collection("BrideVexCore")]
    public class PrintObjectTests
    {
        /// <summary>
        /// The printer is sent EUC-KR, two bytes and two columns per Hangul syllable.
        /// </summary>
        private static readonly Encoding EucKr = Encoding.GetEncoding("euc-kr");

        private static OrderInfo Order() => new OrderInfo
        {
            OrderIdx = "O2401010042",
            OrderDestinationJibunAddress = "서울시 강남구 역삼동 1",
            OrderDestinationJibunAddressSub = "101호",
            OrderDestinationTelNo = "01012345678",
            OrderRegDatetime = new DateTime(2024, 1, 1, 12, 30, 0),
            OrderFoodPaymentType = OrderFoodPaymentType.Card,
            OrderDeliveryMemo = "문 앞",
            OrderFoodCost = 17000,
            OrderMenu = new ObservableCollection<MenuInfo>
            {
                new MenuInfo { MenuName = "김치찌개", MenuCount = 2, MenuPrice = 8000, SelectedMenuOption = new ObservableCollection<MenuOption> { new MenuOption { MenuOptionName = "곱빼기", MenuOptionPrice = 1000 } } },
            },
        };

        [Fact]
        public void OrderReceiptReachesTheSerialPrinterAsEscPosInEucKr()
        {
            byte[] printed = PrintThroughSerialPort(new PrinterInfo { ReceipeType = PrintReceiptType.Order, Model = PrinterModelType.Sam4s35S }, "쌀:국내산");
            string text = EucKr.GetString(printed);
            // Lines end in LF then CR, not CR LF.
            string[] lines = text.Split(new[] { "\n\r" }, StringSplitOptions.None);

            // ESC @ resets the printer, ESC a 1 centres, and GS ! 1 sets double height for the
            // title.
            Assert.StartsWith("\u001b@\u001ba\u0001\u001d!\u0001영 수 증", text);
            Assert.Contains("\u001d!\u0000배달주소 : 서울시 강남구 역삼동 1 101호", lines);
            Assert.Contains("\u001ba\u0000발신전화 : 010-1234-5678", lines);
            // The leading letter of the order number is dropped and the rest split 6-4.
            Assert.Contains("\u001ba\u0000오더번호 : 240101-0042", lines);
            // The payment line is double height (GS ! 1) and bold (ESC E 1).
            Assert.Contains("\u001ba\u0000\u001d!\u0001\u001bE\u0001결제 : [카드]", lines);
            Assert.Contains("\u001ba\u0000\u001bE\u0001문 앞", lines);
            // Menu lines fill the 42 columns: name to column 26, count in 3, price in 12 (a Hangul
            // syllable is two columns and two EUC-KR bytes).
            string menuLine = "\u001ba\u0000김치찌개" + new string(' ', 18) + "  2" + "      8,000원";
            string optionLine = "\u001ba\u0000 +곱빼기" + new string(' ', 18) + "   " + "      1,000원";
            Assert.Contains(menuLine, lines);
            Assert.Contains(optionLine, lines);
            // Substring(3) drops the 3-byte ESC a 0 prefix: 8 + 18 + 3 + 13 = 42 bytes.
            Assert.Equal(42, EucKr.GetByteCount(menuLine.Substring(3)));
            // The total line widens the count field to 7: 22 + 7 + 13 = 42 columns.
            Assert.Contains("\u001ba\u0000합계" + new string(' ', 18) + "      2" + "     17,000원", lines);
            Assert.Contains("\u001ba\u0000상  호  명 : 테스트 상점", lines);
            // The origin text is printed as given, with no control prefix.
            Assert.Contains("쌀:국내산", lines);
            // A blank line, then GS V 1 cuts the paper.
            Assert.EndsWith("\n\r \n\r\u001dV\u0001", text);
        }

        [Fact]
        public void KitchenTicketHasNoPricesAndEasyCheckCutsWithEscI()
        {
            byte[] printed = PrintThroughSerialPort(new PrinterInfo { ReceipeType = PrintReceiptType.Kitchen, Model = PrinterModelType.EasyCheckPrinter }, "");
            string text = EucKr.GetString(printed);
            string[] lines = text.Split(new[] { "\n\r" }, StringSplitOptions.None);

            Assert.StartsWith("\u001b@\u001ba\u0001\u001d!\u0001주 방 영 수 증", text);
            // The kitchen ticket pads the name to column 36 and adds only the 3-column count.
            Assert.Contains("\u001ba\u0000김치찌개" + new string(' ', 28) + "  2", lines);
            Assert.DoesNotContain("원", text);
            // The EasyCheck model cuts with ESC i instead of GS V 1.
            Assert.EndsWith("\n\r \n\r\u001bi", text);
            Assert.DoesNotContain("\u001dV\u0001", text);
        }

        /// <summary>
        /// Prints the order through Core to a printer on a serial port: one end of a socat pty pair
        /// named like a COM port (PrintObject opens any port whose name holds "COM" as a serial port),
        /// read back from the other end.
        /// </summary>
        private static byte[] PrintThroughSerialPort(PrinterInfo printerInfo, string originText)
        {
            BrideVexCore core = BrideVexCore.Instance;
            ShopInfo shopInfo = core.ShopInfo;
            // Saved so the finally block can restore the shared instance for other tests.
            var printers = core.PrinterInfoLists;
            using (var pty = new PtyPair("COM1"))
            {
                try
                {
                    List<byte> received = pty.StartReading();
                    core.ShopInfo = new ShopInfo { ShopName = "테스트 상점", ShopAddress = "서울시 중구", ShopAddressSub = "1층", ShopTelNo = "0212345678" };
                    printerInfo.Port = pty.Port;
                    core.PrinterInfoLists = new Dictionary<int, PrinterInfo> { { 0, printerInfo } };
                    // Printing runs against the pty while StartReading keeps filling received.
                    core.PrintOrderReceipt(Order(), originText, true);

                    // The cut command is the last thing written.
                    for (int i = 0; i < 100; i++)
                    {
                        lock (received)
                        {
                            // Polls for up to 100 × 50 ms = 5 s; a final 1 ends GS V 1 and a final
                            // 'i' ends ESC i.
                            if (received.Count > 2 && (received[received.Count - 1] == 1 || received[received.Count - 1] == (byte)'i')) break;
                        }
                        Thread.Sleep(50);
                    }
                    lock (received) return received.ToArray();
                }
                finally
                {
                    core.ShopInfo = shopInfo;
                    core.PrinterInfoLists = printers;
                }
            }
        }
    }
}
