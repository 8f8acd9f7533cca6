/*
 * Builds ESC/POS receipt text for an order and sends it to a printer, either over a serial port or
 * through a named Windows printer. PrinterOrderInfoWrite puts the lines together and embeds
 * control strings before the text they affect. Each line goes through CreateLineString, and menu
 * rows go through CreateMenuOrOptionLineString, which lays out the columns. The text is then
 * encoded as euc-kr and passed to PrintSerialData. For EasyCheck printers, PrintSerialData
 * rewrites GS V 1 cut sequences to ESC i. It writes to serial ports under a single static lock
 * shared by all callers.
 */
using System;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.Core
{
    public class PrintObject
    {
        /// <summary>
        /// Shared by every call, so serial ports are opened, written and closed by one thread at a
        /// time.
        /// </summary>
        private static object _serialLocker = new object();

        /// <summary>
        /// ESC (0x1B) and GS (0x1D) are the ESC/POS prefixes. The commands below are ESC @
        /// (initialize), ESC E n (bold), ESC a n (alignment 0/1/2) and GS V 1 (cut).
        /// </summary>
        public static string ESC = Convert.ToString((char)27);
        public static string GS = Convert.ToString((char)29);

        public static string InitializePrinter = ESC + "@";

        public static string BoldOn = ESC + "E" + Convert.ToString((char)1);
        public static string BoldOff = ESC + "E" + Convert.ToString((char)0);

        public static string AlignLeft = ESC + "a" + Convert.ToString((char)0);
        public static string AlignCenter = ESC + "a" + Convert.ToString((char)1);
        public static string AlignRight = ESC + "a" + Convert.ToString((char)2);

        public static string Cut = GS + "V" + Convert.ToString((char)1);
        /// <summary>
        /// Cut command for EasyCheck printers. PrintSerialData also turns any GS V 1 into ESC i
        /// followed by a zero byte for that model.
        /// </summary>
        public static string CutForEasyCheck = ESC + "i";

        #region UtilMethod

        /// <summary>
        /// 폰트 사이즈 변경
        /// </summary>
        /// <param name="width">가로 (1~8)</param>
        /// <param name="height">세로 (1~8)</param>
        private static string ConvertFontSize(Int32 width, Int32 height)
        {
            // Each size minus one is joined as decimal digits and then parsed as hex, so width
            // sets the high nibble and height the low one. For example (1,2) gives "01", which is
            // 0x01, and (2,2) gives "11", which is 0x11. A value of 0 produces a leading '-', and
            // the hex parse rejects it with a FormatException.
            String fontSize = String.Format("{0}{1}", (width - 1), (height - 1));
            return GS + "!" + ((char)Int32.Parse(fontSize, System.Globalization.NumberStyles.HexNumber)).ToString();
        }

        /// <summary>
        /// 줄 생성
        /// </summary>
        /// <param name="content">내용</param>
        /// <param name="commands">적용 명령어들</param>
        private static string CreateLineString(string content, params string[] commands)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string command in commands)
            {
                sb.Append(command);
            }
            // Commands are written before the content, so they take effect from this line onward.
            // Every line ends with "\n\r", and the content may already contain more of these
            // pairs.
            return sb.Append(content + "\n\r").ToString();
        }

        private static void AppendCountAndPrice(StringBuilder s, PrintReceiptType printReceiptType, int count, int price)
        {
            // Option rows pass a count of 0, so they get three blanks in place of a count. Any
            // count of zero or less keeps the three-column width.
            if (0 >= count)
            {
                s.Append("   ");
            }
            else
            {
                s.Append(count.ToString().PadLeft(3, ' '));
            }

            // 일반 영수증만 금액 출력
            if (printReceiptType == PrintReceiptType.Order)
            {
                // Only Order receipts show a price, right-aligned in 12 characters. The format
                // shows 12000 as "12,000원", a negative value with a minus sign, and zero as "0원".
                s.Append(price.ToString("###,###원;-###,###원;0원").PadLeft(12, ' '));
            }
        }

        private static string CreateMenuOrOptionLineString(PrintReceiptType printReceiptType, string name, int count, int price)
        {
            StringBuilder c = new StringBuilder();
            StringBuilder s;

            string menuName = name;
            // Width of the name column in printer columns. The columns after it hold the 3-wide
            // count and, on Order receipts, the 12-wide price.
            int tLimit = printReceiptType == PrintReceiptType.Order ? 26 : 36;

            // 한글은 두 칸, 영문은 한 칸으로 계산
            int index = 0;
            int nameLength = 0;
            // Measures the display width. Any char above 127 counts as two columns and others as
            // one, so "가나ab" measures 6.
            while (index < menuName.Length)
            {
                if (Convert.ToInt32(menuName[index]) > 127)
                {
                    nameLength += 2;
                }
                else
                {
                    nameLength++;
                }
                index++;
            }

            // Names wider than the column are wrapped in chunks of at most tLimit columns. count1
            // tracks the width of the chunk being built in lengthText.
            if (tLimit < nameLength)
            {
                bool isFirstLine = true;
                StringBuilder lengthText = new StringBuilder();
                int count1 = 0;
                int wordLength = 1;

                index = 0;
                while (index < menuName.Length)
                {
                    char tem = menuName[index];
                    if (Convert.ToInt32(tem) > 127)
                    {
                        wordLength = 2;
                    }
                    else
                    {
                        wordLength = 1;
                    }

                    // When the next char would overflow the chunk, the chunk so far is flushed,
                    // and that char then starts the new chunk.
                    if (count1 + wordLength > tLimit)
                    {
                        if (isFirstLine)
                        {
                            // PadRight counts chars rather than columns, so the target is
                            // shortened by the extra width of double-width chars. For example,
                            // chunk "가나ab" (4 chars, width 6) with tLimit 26 pads to 24 chars,
                            // which is 26 columns. Only the first chunk carries the count and
                            // price.
                            s = new StringBuilder(lengthText.ToString().PadRight(tLimit - (count1 - lengthText.Length), ' '));
                            AppendCountAndPrice(s, printReceiptType, count, price);
                            c.Append(CreateLineString(s.ToString(), new string[] { AlignLeft }));
                            isFirstLine = false;
                        }
                        else
                        {
                            // Later chunks have no count or price and are padded toward a
                            // 42-column line width. They are still cut at tLimit columns.
                            c.Append(CreateLineString(lengthText.ToString().PadRight(42 - (count1 - lengthText.Length), ' '), new string[] { AlignLeft }));
                        }
                        // The new chunk starts with the width of the char that caused the flush,
                        // which is appended just below.
                        count1 = wordLength;
                        lengthText = new StringBuilder();
                    }
                    else
                    {
                        count1 += wordLength;
                    }

                    lengthText.Append(tem);
                    index++;
                }

                // The last partial chunk is printed as is, without padding.
                if (0 < lengthText.Length)
                {
                    c.Append(CreateLineString(lengthText.ToString(), new string[] { AlignLeft }));
                }
            }
            else
            {
                // Example: "김밥" (2 chars, width 4) on an Order receipt pads to 26-(4-2)=24 chars,
                // so the count starts at column 26.
                s = new StringBuilder(menuName.PadRight(tLimit - (nameLength - menuName.Length), ' '));
                AppendCountAndPrice(s, printReceiptType, count, price);
                c.Append(CreateLineString(s.ToString(), new string[] { AlignLeft }));
            }

            return c.ToString();
        }

        #endregion UtilMethod

        /// <summary>
        /// Returns at once for NotUse models. Order and Kitchen each build their own layout, and
        /// any other receipt type produces only the trailing feed and cut. Print failures on the
        /// send are logged inside PrintSerialData and not rethrown.
        /// </summary>
        public static void PrinterOrderInfoWrite(PrinterInfo printerInfo, OrderInfo orderInfo, string originText, bool isUseMenu)
        {
            if (printerInfo.Model == PrinterModelType.NotUse)
            {
                return;
            }

            StringBuilder c = new StringBuilder();

            #region 영수증

            PrintReceiptType printReceiptType = printerInfo.ReceipeType;

            // Print receipt type is 일반 영수증.
            if (printReceiptType == PrintReceiptType.Order)
            {
                // InitializePrinter resets any earlier printer state before the title. The title
                // is double height (size 1,2), and the next line returns to 1,1.
                c.Append(CreateLineString("영 수 증\n\r\n\r", new string[] { InitializePrinter, AlignCenter, ConvertFontSize(1, 2) }));
                c.Append(CreateLineString("배달주소 : " + orderInfo.OrderDestinationJibunAddress + " " + orderInfo.OrderDestinationJibunAddressSub, new string[] { ConvertFontSize(1, 1) }));
                c.Append(CreateLineString("발신전화 : " + StringConverter.ToTelString(orderInfo.OrderDestinationTelNo), new string[] { AlignLeft }));

                c.Append(CreateLineString("오더번호 : " + orderInfo.ShowOrderIdx, new string[] { AlignLeft }));
                c.Append(CreateLineString("거래일시 : " + orderInfo.OrderRegDatetime.ToString("yyyy-MM-dd HH:mm:ss"), new string[] { AlignLeft }));
                // Bold and double height apply to the payment line. The separator that follows
                // turns both off, and it must come next or the rest of the receipt stays bold and
                // tall.
                c.Append(CreateLineString("결제 : [" + EnumHelper.Description(orderInfo.OrderFoodPaymentType) + "]", new string[] { AlignLeft, ConvertFontSize(1, 2), BoldOn }));
                c.Append(CreateLineString("------------------------------------------", new string[] { BoldOff, ConvertFontSize(1, 1) }));

                if (!String.IsNullOrEmpty(orderInfo.OrderDeliveryMemo))
                {
                    c.Append(CreateLineString("요청사항 :", new string[] { AlignLeft }));
                    c.Append(CreateLineString(orderInfo.OrderDeliveryMemo, new string[] { AlignLeft, BoldOn }));
                    c.Append(CreateLineString("------------------------------------------", new string[] { BoldOff, ConvertFontSize(1, 1) }));
                }

                // When isUseMenu is false, the menu rows are skipped, but the total line below is
                // still printed.
                if (isUseMenu == true)
                {
                    c.Append(CreateLineString("          메뉴            수량  금액(단가)", new string[] { }));
                    c.Append(CreateLineString("------------------------------------------", new string[] { }));

                    if (orderInfo.OrderMenu.Count > 0)
                    {
                        foreach (MenuInfo menuInfo in orderInfo.OrderMenu)
                        {
                            c.Append(CreateMenuOrOptionLineString(printerInfo.ReceipeType, menuInfo.MenuName, menuInfo.MenuCount, menuInfo.MenuPrice));
                            foreach (MenuOption menuOption in menuInfo.SelectedMenuOption)
                            {
                                // Option names get a " +" prefix and a count of 0, so their rows
                                // show only the name and price.
                                c.Append(CreateMenuOrOptionLineString(printerInfo.ReceipeType, " +" + menuOption.MenuOptionName, 0, menuOption.MenuOptionPrice));
                            }
                        }
                    }
                    else
                    {
                        c.Append(CreateLineString("- 메뉴 없음 -", new string[] { AlignCenter }));
                    }
                }
                c.Append(CreateLineString("------------------------------------------", new string[] { }));
                // "합계" padded to 20 chars is 22 columns because of its two Hangul chars. Adding
                // the 7-wide count gives 29, which lines the sum up with the row counts (26 name
                // columns + 3). The food cost follows in the same 12-wide price format.
                c.Append(CreateLineString("합계".PadRight(20, ' ') + orderInfo.OrderMenu.Sum(item => item.MenuCount).ToString().PadLeft(7, ' ') + orderInfo.OrderFoodCost.ToString("###,###원;-###,###원;0원").PadLeft(12, ' '), new string[] { AlignLeft }));
                c.Append(CreateLineString("------------------------------------------", new string[] { }));

                c.Append(CreateLineString("상  호  명 : " + BrideVexCore.Instance.ShopInfo.ShopName, new string[] { AlignLeft }));
                c.Append(CreateLineString("주      소 : " + BrideVexCore.Instance.ShopInfo.ShopAddress + " " + BrideVexCore.Instance.ShopInfo.ShopAddressSub, new string[] { AlignLeft }));
                c.Append(CreateLineString("가맹점전화 : " + StringConverter.ToTelString(BrideVexCore.Instance.ShopInfo.ShopTelNo), new string[] { AlignLeft }));
                c.Append(CreateLineString("------------------------------------------", new string[] { }));
                c.Append(CreateLineString("원산지 정보 :", new string[] { }));
                c.Append(CreateLineString(originText + "\n\r\n\r", new string[] { }));
            }

            // Print receipt type is 주방 영수증.
            else if (printReceiptType == PrintReceiptType.Kitchen)
            {
                c.Append(CreateLineString("주 방 영 수 증\n\r", new string[] { InitializePrinter, AlignCenter, ConvertFontSize(1, 2) }));
                c.Append(CreateLineString("------------------------------------------", new string[] { AlignLeft, ConvertFontSize(1, 1) }));
                c.Append(CreateLineString("          메뉴                      수량  ", new string[] { AlignLeft }));
                c.Append(CreateLineString("------------------------------------------", new string[] { AlignLeft }));

                if (orderInfo.OrderMenu.Count > 0)
                {
                    foreach (MenuInfo menuInfo in orderInfo.OrderMenu)
                    {
                        // On Kitchen receipts the price passed here is not printed, because
                        // AppendCountAndPrice writes prices only for Order receipts.
                        c.Append(CreateMenuOrOptionLineString(printerInfo.ReceipeType, menuInfo.MenuName, menuInfo.MenuCount, menuInfo.MenuPrice));
                        foreach (MenuOption menuOption in menuInfo.SelectedMenuOption)
                        {
                            c.Append(CreateMenuOrOptionLineString(printerInfo.ReceipeType, " +" + menuOption.MenuOptionName, 0, menuOption.MenuOptionPrice));
                        }
                    }
                }
                else
                {
                    c.Append(CreateLineString("- 메뉴 없음 -", new string[] { AlignCenter }));
                }
                c.Append(CreateLineString("------------------------------------------", new string[] { AlignLeft }));
                // "합계" padded to 29 chars is 31 columns. With the 8-wide count this totals 39,
                // matching 36 name columns plus the 3-wide count.
                c.Append(CreateLineString("합계".PadRight(29, ' ') + orderInfo.OrderMenu.Sum(item => item.MenuCount).ToString().PadLeft(8, ' '), new string[] { AlignLeft }));
                c.Append(CreateLineString("------------------------------------------", new string[] { AlignLeft }));

                if (!String.IsNullOrEmpty(orderInfo.OrderDeliveryMemo))
                {
                    c.Append(CreateLineString("요청사항 :", new string[] { AlignLeft }));
                    c.Append(CreateLineString(orderInfo.OrderDeliveryMemo, new string[] { AlignLeft, BoldOn }));
                    c.Append(CreateLineString("\n\r\n\r", new string[] { }));
                }
            }

            #endregion 영수증

            // EscposQb80 gets five line feeds before the cut and other models get two. The cut
            // command is then chosen by model.
            if (printerInfo.Model == PrinterModelType.EscposQb80)
            {
                c.Append("\n\r\n\r\n\r\n\r\n\r");
            }
            else
            {
                c.Append("\n\r \n\r");
            }
            c.Append(printerInfo.Model == PrinterModelType.EasyCheckPrinter ? CutForEasyCheck : Cut);

            // euc-kr encodes each Hangul char as two bytes, which fits the two-column width used
            // in the layout code.
            PrintSerialData(printerInfo, Encoding.GetEncoding("euc-kr").GetBytes(c.ToString()));
        }

        /// <summary>
        /// A missing port throws before the NotUse checks, and because it happens outside the try
        /// block, this exception reaches the caller. The NotUse model and the
        /// StringDic.NOT_USE_PIRNT port value both return without sending anything.
        /// </summary>
        public static void PrintSerialData(PrinterInfo printerInfo, byte[] serialData)
        {
            if (String.IsNullOrEmpty(printerInfo.Port))
            {
                throw new Exception(String.Format("포트 번호가 없습니다. Model : {0}, Port : {1}, ReceipeType : {2}", printerInfo.Model, printerInfo.Port, printerInfo.ReceipeType));
            }

            if (printerInfo.Model == PrinterModelType.NotUse)
            {
                return;
            }

            if (printerInfo.Port == StringDic.NOT_USE_PIRNT)
            {
                return;
            }

            // 컷 명령(GS V 1)을 ESC i 로 변경
            if (printerInfo.Model == PrinterModelType.EasyCheckPrinter)
            {
                // Rewrites the caller's array in place. Each search starts just after the previous
                // hit.
                Int32 index = 0;

                while (index >= 0)
                {
                    index = Array.IndexOf(serialData, (byte)0x1d, index + 1, serialData.Length - index - 1);

                    // Stops when no GS remains or fewer than three bytes are left from the hit.
                    if (index < 0 || serialData.Length - 3 < index)
                    {
                        break;
                    }

                    // Only the exact sequence 1D 56 01 becomes 1B 69 00. Other GS commands, such
                    // as GS ! from ConvertFontSize, are left unchanged.
                    if (serialData[index] == 0x1d && serialData[index + 1] == 0x56 && serialData[index + 2] == 0x01)
                    {
                        serialData[index] = 0x1b;
                        serialData[index + 1] = 0x69;
                        serialData[index + 2] = 0x00;
                    }
                }
            }

            try
            {
                // A port containing "COM" is opened as a serial port. Any other value is used as a
                // Windows printer name.
                if (printerInfo.Port.Contains("COM"))
                {
                    SerialPort serialPort = null;

                    // The loop runs once, because the break follows the try/finally. If Open or
                    // Write throws, Dispose still runs and the outer catch logs the error.
                    while (true)
                    {
                        serialPort = new SerialPort(printerInfo.Port, printerInfo.BaudRate);

                        lock (_serialLocker)
                        {
                            try
                            {
                                serialPort.Open();
                                serialPort.Write(serialData, 0, serialData.Length);

                                serialPort.Close();
                            }
                            finally
                            {
                                serialPort.Dispose();
                            }
                            break;
                        }
                    }
                }
                else
                {
                    PrintDocument printDocument = new PrintDocument();
                    // The raw bytes are sent to the printer from inside the PrintPage handler, so
                    // they go out only when Print raises that event.
                    printDocument.PrintPage += (sender, e) => {
                        RawPrinterHelper.SendByteArrayToPrinter(printerInfo.Port, serialData);
                    };
                    printDocument.PrinterSettings.PrinterName = printerInfo.Port;
                    printDocument.Print();
                }
                // Holds the caller for 100 ms after each send that does not throw.
                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                // Errors from opening, writing or printing are logged with the port name and
                // swallowed, so callers are never told the print failed.
                Logger.Error("출력포트({0}) 인쇄 실패! : {1}", printerInfo.Port, ex.ToString());
            }
        }
    }
}
