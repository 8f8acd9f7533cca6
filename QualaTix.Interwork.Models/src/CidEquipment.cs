using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Interwork
{
    /// <summary>
    /// 시리얼로 연결된 CID 단말기(콜스타, SeeID)에서 발신 번호를 읽습니다.
    /// The device sends one line per incoming call; the caller's number (the longest run of digits,
    /// dashes dropped, in the line) is raised as an order through OnInterworkOrderReceive with only
    /// OrderDestinationTelNo set, the same form the call-manager number takes in Core.
    /// </summary>
    public class CidEquipment : InterworkBase
    {
        /// <summary>
        /// Every CID device type is opened at this fixed rate.
        /// </summary>
        private const int BAUD_RATE = 9600;
        private SerialPort _serialPort;
        private Thread _readThread;
        private volatile bool _isReading;
        /// <summary>
        /// Filled and cleared only on the read thread.
        /// </summary>
        private readonly List<byte> _line = new List<byte>();

        public string PortName { get; private set; }

        public CidEquipmentType CidEquipmentType { get; private set; }

        public CidEquipment(string portName, CidEquipmentType cidEquipmentType)
        {
            InterworkType = InterworkType.CidEquipment;
            PortName = portName;
            CidEquipmentType = cidEquipmentType;
        }

        public void Connect()
        {
            // SelectTarget means no device was chosen. It is rejected before any port is opened.
            if (CidEquipmentType == CidEquipmentType.SelectTarget)
            {
                throw new InterworkException("CID 단말기가 선택되지 않았습니다.");
            }

            _serialPort = new SerialPort(PortName, BAUD_RATE);
            // The 200 ms timeout lets the loop recheck _isReading, so Dispose can stop it.
            // Timeouts are simply retried.
            _serialPort.ReadTimeout = 200;
            _serialPort.Open();

            _isReading = true;
            // A background thread, so it does not keep the process alive on exit.
            _readThread = new Thread(ReadLoop) { IsBackground = true, Name = "CID " + PortName };
            _readThread.Start();

            IsConnected = true;
            FireOnInterworkLog(LogLevel.Info, "CID 연결 Port : {0}, Type : {1}", PortName, CidEquipmentType);
        }

        private void ReadLoop()
        {
            byte[] buffer = new byte[256];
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
                    // Once Dispose has cleared the flag, the error from closing the port ends the
                    // thread without a log entry.
                    if (_isReading)
                    {
                        FireOnInterworkLog(LogLevel.Error, "CID 읽기 오류 Port : {0}, Message : {1}", PortName, ex.Message);
                        IsConnected = false;
                    }
                    return;
                }

                for (int i = 0; i < count; i++)
                {
                    // CR, LF or ETX ends the line of one call.
                    if (buffer[i] == 0x0D || buffer[i] == 0x0A || buffer[i] == 0x03)
                    {
                        // A CR LF pair ends two lines. The second one is empty, finds no digits
                        // and returns early.
                        RaiseCallNumber();
                    }
                    else
                    {
                        _line.Add(buffer[i]);
                    }
                }
            }
        }

        private void RaiseCallNumber()
        {
            // Bytes above 127 decode as '?', so only ASCII digits can form the number.
            string line = Encoding.ASCII.GetString(_line.ToArray());
            _line.Clear();

            string callNumber = string.Empty, digits = string.Empty;
            // The trailing space closes a run that ends the line. For example, "02-123-4567 #1"
            // gives runs "021234567" and "1", and the longer one wins; on equal length the first
            // run is kept.
            foreach (char c in line + " ")
            {
                if (char.IsDigit(c) || c == '-')
                {
                    digits += char.IsDigit(c) ? c.ToString() : string.Empty;
                    continue;
                }
                if (digits.Length > callNumber.Length)
                {
                    callNumber = digits;
                }
                digits = string.Empty;
            }

            if (callNumber.Length == 0)
            {
                return;
            }

            FireOnInterworkLog(LogLevel.Info, "CID 수신 Port : {0}, Number : {1}", PortName, callNumber);
            try
            {
                // Exceptions from listeners are logged here, so the read thread keeps running.
                FireOnInterworkOrderReceive(new OrderInfo { OrderDestinationTelNo = callNumber });
            }
            catch (Exception ex)
            {
                FireOnInterworkLog(LogLevel.Error, "CID 수신 처리 오류 Port : {0}, Message : {1}", PortName, ex.Message);
            }
        }

        public override void Dispose()
        {
            // The flag is cleared first, so the read error caused by closing the port is not
            // logged as a failure.
            _isReading = false;
            base.Dispose();
            if (_serialPort != null)
            {
                _serialPort.Close();
                _serialPort = null;
            }
            // Skipped when Dispose runs on the read thread itself, since a thread cannot wait for
            // its own end.
            if (_readThread != null && _readThread != Thread.CurrentThread)
            {
                // The thread sees the flag within one 200 ms read timeout, well inside this 1 s
                // wait.
                _readThread.Join(1000);
            }
            _readThread = null;
        }
    }
}
