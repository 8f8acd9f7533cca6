/*
 * Base for printer-data links that gives subclasses a fixed 64 KB receive buffer and its lock,
 * finds where a receipt ends by locating a printer cut command in the byte stream, and turns raw
 * bytes into readable text. Subclasses implement Connect. SerialMonitoring appends incoming bytes
 * to _receiveArry under _receiveLocker and calls CheckCutCommandIndex to split off each complete
 * receipt. It then passes that receipt to ConvertSerialData and raises the resulting string with
 * OrderAccessPathList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QualaTix.Models;
using System.IO.Ports;
using System.Timers;

namespace QualaTix.Interwork.Models
{
    public abstract class ReceiptInterworkBase : InterworkBase
    {
        /// <summary>
        /// 시리얼 포트의 읽기 버퍼 사이즈 64 Kb
        /// </summary>
        protected const int READ_BUFFER_MAX_SIZE = 65536;
        public abstract void Connect();

        #region Property
        /// <summary>
        /// 연결된 시리얼포트의 정보입니다.
        /// </summary>
        public InterworkPrinterInfo PrinterInfo
        {
            get;
            protected set;
        }
        #endregion
        #region Propery - Fields
        /// <summary>
        /// Shared with subclasses: SerialMonitoring appends at _copyStartIndex, throws once 65536
        /// bytes would be exceeded, and swaps in a fresh array after splitting off a receipt.
        /// </summary>
        protected byte[] _receiveArry = new byte[READ_BUFFER_MAX_SIZE];
        /// <summary>
        /// SerialMonitoring takes this lock around every buffer access, both on data arrival and
        /// from its timeout timer.
        /// </summary>
        protected object _receiveLocker = new object();

        /// <summary>
        /// Sent with every receipt event; it holds the printer's access path code when printer info
        /// was given, and is otherwise empty.
        /// </summary>
        public List<CommonCode> OrderAccessPathList = new List<CommonCode>();
        #endregion

        #region CTR/DTR
        protected ReceiptInterworkBase(InterworkPrinterInfo printerInfo)
        {
            PrinterInfo = printerInfo;
            if (PrinterInfo != null)
            {
                OrderAccessPathList.Add(PrinterInfo.OrderAccessPathCode);
            }
        }

        /// <summary>
        /// 프린터 장비등에서 CutCommand 수신 시 CutCommand의 위치를 반환합니다
        /// </summary>
        protected int CheckCutCommandBySerialEndData(byte[] serialData, int serialDataLength)
        {
            // Under 10 bytes returns -1 without scanning; otherwise scanning starts 10 bytes
            // before serialDataLength, so with 25 bytes it begins at 15 and runs to the array's
            // end.
            if (serialDataLength < 10)
            {
                return -1;
            }

            return CheckCutCommandIndex(serialData, serialDataLength - 10);
        }
        /// <summary>
        /// Returns the index just past the first cut command at or after startIndex, which is the
        /// receipt length including the cut, or -1 if none; each length check keeps the lookahead
        /// inside the array.
        /// </summary>
        protected int CheckCutCommandIndex(byte[] serialData, int startIndex)
        {
            for (int i = startIndex; i < serialData.Length; i++)
            {
                if (serialData.Length - i >= 4)
                {
                    // The GS V cut command with an A or B mode byte takes four bytes (its feed
                    // amount follows), so the receipt ends at i + 4.
                    if (serialData[i] == 29 && serialData[i + 1] == 86)
                    {
                        if (serialData[i + 2] == 65 || serialData[i + 2] == 66)
                        {
                            return i + 4;
                        }
                    }
                }

                // Reached after the four-byte check, so an A or B mode returns i + 4; modes 0, 1,
                // 48 and 49 end at i + 3, e.g. GS V at 100 with mode 49 returns 103.
                if (serialData.Length - i >= 3)
                {
                    if (serialData[i] == 29 && serialData[i + 1] == 86)
                    {
                        if (serialData[i + 2] == 0 || serialData[i + 2] == 1 || serialData[i + 2] == 48 || serialData[i + 2] == 49)
                        {
                            return i + 3;
                        }
                    }
                }

                if (serialData.Length - i >= 2)
                {
                    // The two-byte form starting with ESC (27) is checked last, so a GS V match at
                    // the same index wins.
                    if (serialData[i] == 27)
                    {
                        if (serialData[i + 1] == 105 || serialData[i + 1] == 109)
                        {
                            return i + 2;
                        }
                    }
                }
            }

            return -1;
        }
        #endregion

        #region string
        /// <summary>
        /// byte[]로 수신된 시리얼 전문을 string으로 변환합니다
        /// </summary>
        public string ConvertSerialData(byte[] serialData)
        {
            // Decoded as EUC-KR so Korean text on the receipt comes out readable.
            string receiptString = Encoding.GetEncoding("euc-kr").GetString(serialData);

            int startIndex;
            // Removes each block from the marker up to the first NUL after its eighth character:
            // with the marker at 10 and the NUL at offset 5 of the tail starting at 18,
            // Substring(10, 13) is removed everywhere, and the NUL goes later.
            while ((startIndex = receiptString.IndexOf("\u001Dv0")) != -1)
            {
                int lastIndex = receiptString.Substring(startIndex + 8).IndexOf("\0");
                receiptString = receiptString.Replace(receiptString.Substring(startIndex, lastIndex + 8), "");
            }

            // Three-character sequences go before their two-character prefixes; in reverse order,
            // removing ESC 3 first would leave the '(' of ESC 3 ( in the text.
            receiptString = receiptString.Replace("\u001B3(", "");
            receiptString = receiptString.Replace("\u001B!0", "");
            receiptString = receiptString.Replace("\u001B!8", "");
            receiptString = receiptString.Replace("\u001Ba0", "");
            receiptString = receiptString.Replace("\u001Ba1", "");
            receiptString = receiptString.Replace("\u001DBy", "");
            receiptString = receiptString.Replace("\u001B2", "");
            receiptString = receiptString.Replace("\u001B3", "");
            receiptString = receiptString.Replace("\u001Bi", "");
            receiptString = receiptString.Replace("\u001B!", "");
            receiptString = receiptString.Replace("\u001B@", "");

            receiptString = receiptString.Replace("\u001Ba", "");
            receiptString = receiptString.Replace("\u001Bd", "");
            receiptString = receiptString.Replace("\u001Bm", "");
            receiptString = receiptString.Replace("\u001BE", "");
            receiptString = receiptString.Replace("\u001BG", "");
            receiptString = receiptString.Replace("\u001BM", "");
            receiptString = receiptString.Replace("\u001DB", "");
            receiptString = receiptString.Replace("\u001DV", "");
            receiptString = receiptString.Replace("\u001D!", "");
            receiptString = receiptString.Replace("\u001D$", "");
            receiptString = receiptString.Replace("\u001BM", "");

            // Single control bytes are dropped one by one, NUL last, after the block removal above
            // has used NUL as its end marker.
            receiptString = receiptString.Replace("\u0001", "");
            receiptString = receiptString.Replace("\u0002", "");
            receiptString = receiptString.Replace("\u0003", "");
            receiptString = receiptString.Replace("\u0004", "");
            receiptString = receiptString.Replace("\u0010", "");
            receiptString = receiptString.Replace("\u0011", "");
            receiptString = receiptString.Replace("\u0014", "");
            receiptString = receiptString.Replace("\u0018", "");
            receiptString = receiptString.Replace("\u001C", "");
            receiptString = receiptString.Replace("\u001E", "");
            receiptString = receiptString.Replace("\0", "");

            receiptString = receiptString.Replace("\r", ""); // CF가 있으면 줄단위로 데이터가 넘어와도 혹시나 의도하지 않은 에러가 발생할 수 있으니 제거시킨다
            return receiptString;
        }
        #endregion

        #region Dispose 관련
        /// <summary>
        /// Adds no cleanup of its own; the buffer and access path list are plain managed objects.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion
    }
}
