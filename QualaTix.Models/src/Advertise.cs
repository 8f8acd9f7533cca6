using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace QualaTix.Models
{
    /// <summary>
    /// Advertisement item as received from the server; the JSON-ignored members below are derived
    /// locally from AdvertiseUrl.
    /// </summary>
    public class Advertise
    {
        /// <summary>
        /// 광고인덱스
        /// </summary>
        public string AdvertiseSeq { get; set; }
        /// <summary>
        /// 노출시간
        /// </summary>
        public int AdvertiseExposureTime { get; set; }
        /// <summary>
        /// 제목
        /// </summary>
        public string AdvertiseTitle { get; set; }
        /// <summary>
        /// 이동링크
        /// </summary>
        public string AdvertiseLinkUrl { get; set; }
        /// <summary>
        /// 광고구분
        /// </summary>
        public AdvertiseType AdvertiseType { get; set; }
        /// <summary>
        /// 이미지 주소
        /// </summary>
        public string AdvertiseUrl { get; set; }

        /// <summary>
        /// Takes everything after the last '/', so "a/b/c.png" gives "c.png" and a URL with no '/'
        /// is returned whole. Throws if AdvertiseUrl is null.
        /// </summary>
        [JsonIgnore]
        /// <summary>
        /// 이미지 파일명
        /// </summary>
        public string AdvertiseFileName { get { return AdvertiseUrl.Substring(AdvertiseUrl.LastIndexOf('/') + 1); } }
        /// <summary>
        /// Local cache path under the application base directory. BaseDirectory normally ends with
        /// a separator, which is why none is added before "Resources".
        /// </summary>
        [JsonIgnore]
        /// <summary>
        /// 로컬 이미지 경로
        /// </summary>
        public string ImgPath { get { return string.Format(@"{0}Resources\Advertise\{1}", AppDomain.CurrentDomain.BaseDirectory, this.AdvertiseFileName); } }

        /// <summary>
        /// Used for display and logging, e.g. "[12] Spring sale".
        /// </summary>
        public override string ToString()
        {
            // A null AdvertiseSeq or AdvertiseTitle formats as an empty string rather than
            // throwing, so an item with only a title shows as "[] Spring sale".
            return string.Format("[{0}] {1}", AdvertiseSeq, AdvertiseTitle);
        }
    }

    /// <summary>
    /// 픽업 시간 정보
    /// </summary>
    public class ShopPickupRequestTimeItem
    {
        /// <summary>
        /// 선택됨
        /// </summary>
        public Boolean IsChecked { get; set; }
        /// <summary>
        /// 픽업 시간
        /// </summary>
        public int ShopPickupRequestTime { get; set; }

        /// <summary>
        /// Equality looks only at ShopPickupRequestTime, so two items with the same time but
        /// different IsChecked count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The "as" cast yields null for any object that is not a ShopPickupRequestTimeItem, so
            // comparing with another type returns false instead of throwing.
            return this.Equals(obj as ShopPickupRequestTimeItem);
        }

        public bool Equals(ShopPickupRequestTimeItem obj)
        {
            // A null argument is never equal, which also covers the failed cast passed in from
            // Equals(object).
            if (obj == null)
                return false;

            return this.ShopPickupRequestTime == obj.ShopPickupRequestTime;
        }

        /// <summary>
        /// The hash mixes in IsChecked while Equals ignores it, so equal items can hash differently
        /// and hash-based lookups will not treat them as one key.
        /// </summary>
        public override int GetHashCode()
        {
            // These are the seed and multiplier constants. The multiplications are expected to
            // overflow and wrap under the default unchecked context.
            int hashCode = 1489748517;
            hashCode = hashCode * -1521134295 + IsChecked.GetHashCode();
            hashCode = hashCode * -1521134295 + ShopPickupRequestTime.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Shows the bare number so list controls display just the pickup time.
        /// </summary>
        public override string ToString()
        {
            return ShopPickupRequestTime.ToString();
        }
    }
    /// <summary>
    /// 오늘 상점 콜 처리 합계
    /// </summary>
    public class TodayTotalOrder
    {
        /// <summary>
        /// 음식요금 총 합계
        /// </summary>
        public int TotalOrderFoodCost { get; set; }
        /// <summary>
        /// 건수
        /// </summary>
        public int TotalCallCount { get; set; }
        /// <summary>
        /// 배달료 총 합계
        /// </summary>
        public int TotalDeliveryCost { get; set; }
    }

    /// <summary>
    ///  This class will explicitly open a printer, send an ESC/POS control
    ///  string to it, and close the printer. This properly restores defaults
    ///  and clears errors that can occur as a result of communicating
    ///  to the printer using the standard printer driver, including out of
    ///  paper, etc
    /// 
    ///  (반드시 이 파일에 있는 코드만 사용 할 것!)
    /// </summary>
    public class RawPrinterHelper
    {
        // Structure and API declarions:
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public class DOCINFOA
        {
            /// <summary>
            /// Each string field is marshalled as a null-terminated ANSI string, which is what the
            /// ANSI StartDocPrinterA entry point reads. The sequential layout means the fields must
            /// keep this order to match the native document-info structure.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string pDocName;

            /// <summary>
            /// This field is never set in SendBytesToPrinter, so it is passed as null.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string pOutputFile;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string pDataType;
        }


        #region Printer API
        /// <summary>
        /// ExactSpelling stops the marshaller from searching for A or W suffixed names, so
        /// EntryPoint alone picks the ANSI export. The printer name is marshalled as an ANSI string
        /// through the LPStr attribute.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool OpenPrinter([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

        [System.Runtime.InteropServices.DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool ClosePrinter(IntPtr hPrinter);


        /// <summary>
        /// The level argument tells the spooler how to read DOCINFOA. Callers pass 1, which selects
        /// the three-string document-info layout declared above.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] DOCINFOA di);

        [System.Runtime.InteropServices.DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        [System.Runtime.InteropServices.DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        [System.Runtime.InteropServices.DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// The spooler reads dwCount bytes starting at pBytes. The buffer must stay allocated for
        /// at least that many bytes until the call returns, which is why every caller frees memory
        /// only after SendBytesToPrinter is done.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);
        #endregion

        #region Raw Print Function
        // SendBytesToPrinter()
        // When the function is given a printer name and an unmanaged array
        // of bytes, the function sends those bytes to the print queue.
        // Returns true on success, false on failure.
        public static bool SendBytesToPrinter(string szPrinterName, IntPtr pBytes, Int32 dwCount)
        {
            // The handle stays zero unless OpenPrinter succeeds, and every close call below is
            // nested inside that success branch.
            IntPtr hPrinter = new IntPtr(0);
            // szPrinterName must not be null, because Normalize is called on it before any other
            // check and would throw.
            DOCINFOA di = new DOCINFOA();
            bool bSuccess = false;
            Int32 dwWritten = 0;
            #region API 참조
            // Normalize makes the name Unicode form C before it is marshalled as an ANSI string
            // for OpenPrinterA.
            if (OpenPrinter(szPrinterName.Normalize(), out hPrinter, IntPtr.Zero))
            #endregion
            {
                // Since we are dealing with raw bytes, it is important
                // to indicate that the printer should not expect text
                // and instead should print the bytes as is.
                di.pDocName = "RAW Document";
                // The "RAW" data type makes the spooler pass the bytes straight through without
                // driver rendering, so ESC/POS control codes reach the device unchanged.
                di.pDataType = "RAW";

                // The nesting keeps the spooler order Start doc, Start page, Write, End page, End
                // doc. Each End call runs only if its matching Start succeeded.
                if (StartDocPrinter(hPrinter, 1, di))
                {
                    if (StartPagePrinter(hPrinter))
                    {
                        // Success depends only on WritePrinter returning true. A short write,
                        // where dwWritten is less than dwCount, still counts as success.
                        bSuccess = WritePrinter(hPrinter, pBytes, dwCount, out dwWritten);
                        // The page is ended even when WritePrinter fails, so the page is always
                        // closed before its document.
                        EndPagePrinter(hPrinter);
                    }
                    // The document is ended even if StartPagePrinter failed, because
                    // StartDocPrinter succeeded and that document is still open.
                    EndDocPrinter(hPrinter);
                }

                // Once OpenPrinter succeeds, the handle is closed on every path, whatever the
                // document and page calls returned.
                ClosePrinter(hPrinter);
            }
            // If print did not succeed, GetLastError may reveal more
            // information about why it failed.
            if (bSuccess == false)
            {
                // The error code is read but discarded, so callers only ever see true or false.
                System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            }
            // This is also false when OpenPrinter itself fails, so callers cannot tell an unknown
            // printer from a failed write.
            return bSuccess;

        }

        // SendFileToPrinter()
        // When the function is given a file name and a printer name,
        // the function reads the contents of the file and sends the
        // contents to the printer.
        // Presumes that the file contains printer-ready data.
        // Returns true on success, false on failure.
        public static bool SendFileToPrinter(string szPrinterName, string szFileName)
        {
            // Open the file.
            FileStream fs = new FileStream(szFileName, FileMode.Open);
            // Create a BinaryReader on the file.
            BinaryReader br = new BinaryReader(fs);
            // The file length is converted to Int32, so files of 2 GB or more throw an
            // OverflowException.
            Byte[] bytes = new Byte[fs.Length];
            bool bSuccess = false;
            // Unmanaged pointer.
            IntPtr pUnmanagedBytes = new IntPtr(0);
            int nLength = 0;

            // Because this is the count used for both the unmanaged allocation and the copy, the
            // buffer and the bytes sent always have the same size.
            nLength = Convert.ToInt32(fs.Length);
            // Read contents of the file into the array.
            bytes = br.ReadBytes(nLength);
            // Allocate some unmanaged memory for those bytes.
            pUnmanagedBytes = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(nLength);
            // Copy the managed byte array into the unmanaged array.
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, pUnmanagedBytes, nLength);
            // Send the unmanaged bytes to the printer.
            bSuccess = SendBytesToPrinter(szPrinterName, pUnmanagedBytes, nLength);
            // Free the unmanaged memory that you allocated earlier.
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pUnmanagedBytes);
            // The file is closed only on the normal path. An exception before this point leaves
            // the stream open.
            fs.Close();
            fs.Dispose();
            fs = null;
            return bSuccess;
        }

        // When the function is given a string and a printer name,
        // the function sends the string to the printer as raw bytes.
        public static bool SendStringToPrinter(string szPrinterName, string szString)
        {
            IntPtr pBytes;
            // The byte count comes from the EUC-KR encoding, while the buffer below is built with
            // the system ANSI code page. The two agree only when the system code page encodes the
            // text the same way.
            int dwCount = System.Text.Encoding.GetEncoding("euc-kr").GetBytes(szString).Length;
            // Assume that the printer is expecting ANSI text, and then convert
            // the string to ANSI text.

            pBytes = System.Runtime.InteropServices.Marshal.StringToCoTaskMemAnsi(szString);
            // Send the converted ANSI string to the printer.
            bool bSuccess = SendBytesToPrinter(szPrinterName, pBytes, dwCount);
            // Memory from StringToCoTaskMemAnsi has to be released with FreeCoTaskMem. Pairing it
            // with another free method would not match the allocator.
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pBytes);
            // Returns whatever SendBytesToPrinter reports.
            return bSuccess;
        }


        /// <summary>
        /// Copies the array into HGlobal memory, sends it, then frees the memory. Returns false
        /// if printing failed, and a null array throws.
        /// </summary>
        public static bool SendByteArrayToPrinter(string printerName, byte[] byteArray)
        {
            IntPtr pUnmanagedBytes;
            // Reading the length once keeps the allocation, the copy and the count sent in
            // agreement. An empty array allocates zero bytes and asks the spooler to write
            // nothing.
            int length = byteArray.Length;
            pUnmanagedBytes = System.Runtime.InteropServices.Marshal.AllocHGlobal(byteArray.Length);
            // Copy the managed byte array into the unmanaged array.
            System.Runtime.InteropServices.Marshal.Copy(byteArray, 0, pUnmanagedBytes, byteArray.Length);
            bool bSuccess = SendBytesToPrinter(printerName, pUnmanagedBytes, length);
            // HGlobal memory from AllocHGlobal is released with the matching FreeHGlobal. This is
            // different from the CoTaskMem pair used by the file and string senders.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pUnmanagedBytes);
            return bSuccess;
        }
        #endregion

    }

    /// <summary>
    /// Fixed UI labels for the printer choice, meaning all connected printers or no printing. Other
    /// code may compare against these strings, so keep them in step.
    /// </summary>
    public class StringDic
    {
        /// <summary>
        /// 연결된 프린터 전체 사용 문구
        /// </summary>
        public const string ALL_PRINTER = "연결된 프린터 전체";

        /// <summary>
        /// 프린터 사용 안함 문구
        /// </summary>
        public const string NOT_USE_PIRNT = "출력 안 함";
    }
}
