// Stand-in: the Eltima serial-monitoring driver is a commercial Windows host that is not rebuilt
// here. This monitor only lets the program's code run: Connect logs that the driver is not
// available and stays disconnected, so no receipt is captured through it.
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Interwork
{
    public class EltimaSerialMonitoring : SerialMonitoring
    {
        private readonly string _eltimaName;
        private readonly string _eltimaCode;

        public EltimaSerialMonitoring(InterworkPrinterInfo printerInfo, string eltimaName, string eltimaCode) : base(printerInfo)
        {
            InterworkType = InterworkType.Eltima;
            _eltimaName = eltimaName;
            _eltimaCode = eltimaCode;
        }

        /// <summary>
        /// Overrides Connect without calling the base, so no port is opened. The logged port is
        /// empty when none has been set.
        /// </summary>
        public override void Connect()
        {
            FireOnInterworkLog(LogLevel.Warning, "Eltima 시리얼 모니터링 드라이버가 이 빌드에 포함되어 있지 않습니다. Port : {0}", PrinterInfo.ConnectPort);
            IsConnected = false;
        }
    }
}
