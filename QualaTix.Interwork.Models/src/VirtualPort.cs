using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Interwork
{
    /// <summary>
    /// POS가 출력하는 가상포트를 읽어 영수증 단위(CutCommand)로 잘라 전달합니다.
    /// As SerialMonitoring does, what is held without a cut is sent after 5 seconds with no data.
    /// Each receipt is queued for GetPortData and then raised with its bytes on the reading thread,
    /// so a handler that drains GetPortData during the event takes exactly that receipt.
    /// </summary>
    public class VirtualPort : ReceiptInterworkBase
    {
        private SerialPort _serialPort;
        private Thread _readThread;
        private volatile bool _isReading;
        private int _receiveLength;
        private readonly Queue<byte[]> _pendingData = new Queue<byte[]>();
        /// <summary>
        /// One timer is reused for every chunk. AutoReset is off, so it fires once per quiet
        /// period.
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer(SERIAL_TIMEOUT) { AutoReset = false };

        public VirtualPort(InterworkPrinterInfo printerInfo) : base(printerInfo)
        {
            InterworkType = InterworkType.VirtualPort;
            _timer.Elapsed += OnTimerElapsed;
        }

        public override void Connect()
        {
            _serialPort = new SerialPort(PrinterInfo.VirtualPort, PrinterInfo.VirtualPortBaudRate);
            // The 200 ms read timeout wakes the loop regularly to check _isReading. Each
            // TimeoutException just loops again.
            _serialPort.ReadTimeout = 200;
            _serialPort.WriteTimeout = SERIAL_TIMEOUT;
            // If Open throws, no thread starts and IsConnected stays false. ConnectVirtualPort
            // then releases this port.
            _serialPort.Open();

            _isReading = true;
            _readThread = new Thread(ReadLoop) { IsBackground = true, Name = "VirtualPort " + PrinterInfo.VirtualPort };
            _readThread.Start();

            IsConnected = true;
            FireOnInterworkLog(LogLevel.Info, "가상포트 연결 Port : {0}", PrinterInfo.VirtualPort);
        }

        /// <summary>
        /// 수신되어 아직 가져가지 않은 영수증 데이터를 하나 반환합니다. null when none is pending.
        /// </summary>
        public byte[] GetPortData()
        {
            lock (_pendingData)
            {
                return _pendingData.Count > 0 ? _pendingData.Dequeue() : null;
            }
        }

        private void ReadLoop()
        {
            byte[] buffer = new byte[4096];
            while (_isReading)
            {
                int count;
                try
                {
                    count = _serialPort.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception ex)
                {
                    // After Dispose clears _isReading, the read error caused by closing the port
                    // ends the loop without a log or a connection change.
                    if (_isReading)
                    {
                        FireOnInterworkLog(LogLevel.Error, "가상포트 읽기 오류 Port : {0}, Message : {1}", PrinterInfo.VirtualPort, ex.Message);
                        IsConnected = false;
                    }
                    return;
                }

                if (count > 0)
                {
                    ReceiveData(buffer, count);
                }
            }
        }

        private void ReceiveData(byte[] data, int count)
        {
            lock (_receiveLocker)
            {
                // An overflow drops every held byte, this chunk included, and does not restart the
                // timer.
                if (READ_BUFFER_MAX_SIZE < _receiveLength + count)
                {
                    FireOnInterworkLog(LogLevel.Error, "복사할 수 있는 최대치의 길이가 초과되었습니다. Port : {0}, Length : {1}", PrinterInfo.VirtualPort, _receiveLength + count);
                    _receiveLength = 0;
                    return;
                }

                Array.Copy(data, 0, _receiveArry, _receiveLength, count);
                _receiveLength += count;
                // Stop followed by Start restarts the full countdown on each chunk.
                _timer.Stop();
                _timer.Start();

                // Only the received bytes are scanned, so the zeros after them cannot complete a
                // cut command.
                int cutCommandIndex;
                while ((cutCommandIndex = CheckCutCommandIndex(Received(), 0)) >= 0)
                {
                    byte[] serialData = new byte[cutCommandIndex];
                    Array.Copy(_receiveArry, 0, serialData, 0, cutCommandIndex);
                    // Source and destination overlap here. Array.Copy handles that as if through a
                    // temporary copy.
                    Array.Copy(_receiveArry, cutCommandIndex, _receiveArry, 0, _receiveLength - cutCommandIndex);
                    _receiveLength -= cutCommandIndex;
                    SendReceipt(serialData);
                }
            }
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (_receiveLocker)
            {
                // A chunk that came while this waited for the lock has started the timer again.
                if (_timer.Enabled || _receiveLength == 0)
                {
                    return;
                }
                byte[] serialData = Received();
                _receiveLength = 0;
                SendReceipt(serialData);
            }
        }

        private void SendReceipt(byte[] serialData)
        {
            lock (_pendingData)
            {
                // The receipt is queued before the event, so GetPortData inside a handler already
                // returns it.
                _pendingData.Enqueue(serialData);
            }

            // Handler exceptions are logged so they cannot end the reading thread.
            try
            {
                FireOnInterworkReceiptOrderReceive(OrderAccessPathList, ConvertSerialData(serialData), serialData);
            }
            catch (Exception ex)
            {
                FireOnInterworkLog(LogLevel.Error, "가상포트 영수증 처리 오류 Port : {0}, Message : {1}", PrinterInfo.VirtualPort, ex.Message);
            }
        }

        private byte[] Received()
        {
            byte[] received = new byte[_receiveLength];
            Array.Copy(_receiveArry, received, _receiveLength);
            return received;
        }

        public override void Dispose()
        {
            // Clearing _isReading before closing the port makes the resulting read error exit
            // quietly.
            _isReading = false;
            _timer.Dispose();
            base.Dispose();
            if (_serialPort != null)
            {
                _serialPort.Close();
                _serialPort = null;
            }
            // The Join is skipped when Dispose runs on the reading thread itself. Otherwise the
            // wait is at most one second.
            if (_readThread != null && _readThread != Thread.CurrentThread)
            {
                _readThread.Join(1000);
            }
            _readThread = null;
        }
    }
}
