using System;
using System.Linq;
using System.Text;
using QualaTix.Models;
using System.IO.Ports;
using System.Threading;
using System.Timers;

namespace QualaTix.Interwork.Models
{
    /// <summary>
    /// 시리얼 장비를 모니터링 하는 모니터의 기반 클래스입니다.
    /// </summary>
    public abstract class SerialMonitoring : ReceiptInterworkBase
    {
        #region Fields
        /// <summary>
        /// Number of valid bytes in _receiveArry, which is also where the next chunk is written.
        /// </summary>
        protected int _copyStartIndex;      // 수신 데이터를 복사할 인덱스를 나타내는 변수
        /// <summary>
        /// A new timer is created for every chunk. Its Elapsed runs on a thread-pool thread.
        /// </summary>
        protected System.Timers.Timer _timer;
        #endregion

        #region Constructor
        public SerialMonitoring(InterworkPrinterInfo printerInfo) : base(printerInfo)
        {
        }
        #endregion

        #region Property
        /// <summary>
        /// 자동으로 어천진행된 프로세스의 Name 을 나타냅니다.(모니터링을 진행 하기 이전에 어천 된값만 나타냅니다.)
        /// </summary>
        public string LastOpenedProcessName
        {
            get;
            protected set;
        }
        #endregion

        #region Methods
        public abstract override void Connect();

        /// <summary>
        /// 시리얼 포트에서 수신되는 데이터를 처리합니다.
        /// </summary>
        /// <remarks>
        /// 이 코드는 SerialPort클래스의 DataRecieved 이벤트가 발생하여 이벤트에서 처리한 데이터를 인수로 하여 호출됩니다.
        /// </remarks>
        /// <param name="receiveData">시리얼 포트에서 이벤트 처리된 데이터가 저장된 변수</param>
        protected void ReceiveSerialData(byte[] receiveData)
        {
            // Shares the lock with OnTimerElapsed so a timeout cannot flush the buffer in the
            // middle of an append.
            lock (_receiveLocker)
            {
                // 이전 타임아웃 타이머 중지 및 해제
                if (_timer != null)
                {
                    _timer.Elapsed -= OnTimerElapsed;
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                }

                // Every chunk restarts a single 5-second one-shot timer, so a timeout flush
                // happens only after 5 seconds with no data.
                _timer = new System.Timers.Timer();
                _timer.Interval = SERIAL_TIMEOUT;    // 5초 타임아웃
                _timer.AutoReset = false;   // 타임 아웃 후 타이머 중지
                _timer.Elapsed += OnTimerElapsed;   // Elapsed event에 매서드 바인딩 
                _timer.Start();    // 타임 아웃 Start

                StringBuilder receiveText = new StringBuilder();    // 데이터 수신여부 log를 위한 text

                // 로그 출력
                for (int i = 0; i < receiveData.Length; i++)
                {
                    receiveText.Append(receiveData[i].ToString() + ";");
                }
                FireOnInterworkLog(LogLevel.Normal, "Serial Received : " + receiveText.ToString());

                // An empty chunk still resets the timer and triggers the cut scan.
                if (receiveData.Length > 0)
                {
                    // 복사할 데이터가 복사될 공간의 최대 크기를 초과하는 경우
                    if (READ_BUFFER_MAX_SIZE < _copyStartIndex + receiveData.Length)
                    {
                        // This throws after the timer has restarted. The buffered bytes are kept,
                        // so the timeout still sends them.
                        throw new InterworkException(string.Format("복사할 수 있는 최대치의 길이가 초과되었습니다. Port : {0}, Length : {1}", PrinterInfo.VirtualPort, _copyStartIndex + receiveData.Length - 1));
                    }

                    // 수신 된 데이터를 수신버퍼에 저장합니다.(여러개의 포트에서 수신되는 데이터가 혼합되지 않도록 별도의 버퍼에 저장)
                    System.Array.Copy(receiveData, 0, _receiveArry, _copyStartIndex, receiveData.Length);
                    _copyStartIndex += receiveData.Length;
                }

                // CutCommand가 있는지 체크
                int cutCommandIndex;
                // A single chunk can hold several receipts, so the loop emits each cut-terminated
                // prefix in turn. For example, if a cut ends at index 43 of 60 bytes, 43 bytes are
                // emitted and 17 remain at the front.
                while ((cutCommandIndex = CheckCutCommandIndex(_receiveArry, 0)) >= 0 && cutCommandIndex <= _copyStartIndex)
                {
                    byte[] serialData = new byte[cutCommandIndex];
                    // Each cut gets a fresh full-size buffer, so everything after the leftover
                    // bytes is zero. The timeout trim depends on that.
                    byte[] remainData = new byte[READ_BUFFER_MAX_SIZE];
                    Array.Copy(_receiveArry, 0, serialData, 0, cutCommandIndex);
                    Array.Copy(_receiveArry, cutCommandIndex, remainData, 0, _copyStartIndex - cutCommandIndex);
                    // The remaining bytes are moved to the front of a new buffer, so later scans
                    // and writes start again from index 0.
                    _copyStartIndex -= cutCommandIndex;
                    _receiveArry = remainData;

                    // The false flag keeps the leftover bytes, because they may be the start of
                    // the next receipt.
                    SerialReceiveEndAction(serialData, false);
                }
            }           
        }

        /// <summary>
        /// 시리얼 수신이 타임 아웃 되었을 때의 행위를 정의합니다.
        /// </summary>
        protected void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_receiveLocker)
            {
                FireOnInterworkLog(LogLevel.Normal, "Serial TimeOut!");

                // 수신 완료된 데이터를 직접요청 함수로 보냅니다
                byte[] temp = new byte[READ_BUFFER_MAX_SIZE];
                int count;

                // Copies the whole 64 KB buffer, then trims the trailing zero bytes. Real data
                // that ends in 0x00 is trimmed as well.
                Array.Copy(_receiveArry, temp, _receiveArry.Length);    // 선언된 수신 바이트 배열의 크기만큼 데이터를 복사
                // For example, three data bytes followed by zeros leave count at 2, and the resize
                // to 3 keeps them.
                count = temp.Length;
                while (count > 0 && temp[--count] == 0) ;  // 마지막 바이트가 포함된 배열의 크기 재설정
                Array.Resize(ref temp, count + 1);  // 배열의 마지막에서 Null 값이 들어간 바이트를 제거

                // A timeout emits whatever has accumulated without a cut, and the true flag clears
                // the buffer afterwards.
                SerialReceiveEndAction(temp, true);
            }
        }

        /// <summary>
        /// 시리얼 수신이 완료되었을 때의 행위를 정의합니다.
        /// </summary>
        protected void SerialReceiveEndAction(byte[] receiveArry, bool isArryReset)
        {
            // 데이터 배열의 마지막에서 0 값을 제거
            int count = receiveArry.Length;
            while (count > 0 && receiveArry[--count] == 0) ;  // 마지막 바이트가 포함된 배열의 크기 재설정
            // An all-zero array becomes length 1, so the check below skips it and the buffer is
            // not reset.
            System.Array.Resize(ref receiveArry, count + 1);

            // Arrays of one byte or less raise no event.
            if (receiveArry.Length > 1)
            {
                string receiptString = ConvertSerialData(receiveArry);
                // This is raised while _receiveLocker is held, so a new chunk or timeout waits
                // until the handlers return.
                FireOnInterworkReceiptOrderReceive(OrderAccessPathList, receiptString, receiveArry);

                // Only the timeout path clears the shared buffer, because the cut path has already
                // moved the leftover bytes itself.
                if (isArryReset)
                {
                    Array.Clear(_receiveArry, 0, _receiveArry.Length);
                    _receiveArry = new byte[READ_BUFFER_MAX_SIZE];

                    // 복사 인덱스 초기화
                    _copyStartIndex = 0;
                }
            }
        }
        #endregion

        #region Dispose 관련
        public override void Dispose()
        {
            // The handler is detached before the timer is stopped so a pending timeout is less
            // likely to run against a disposed monitor.
            base.Dispose();
            if (_timer != null)
            {
                _timer.Elapsed -= OnTimerElapsed;
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }
        #endregion
    }
}
