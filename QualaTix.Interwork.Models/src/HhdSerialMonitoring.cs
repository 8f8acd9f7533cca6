// Stand-in: the HHD "Serial Port Monitoring Control" driver is a commercial Windows host that is
// not rebuilt here. This monitor only lets the program's code run: Connect logs that the driver is
// not available and stays disconnected, so no receipt is captured through it.
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Interwork
{
    public class HhdSerialMonitoring : SerialMonitoring
    {
        public HhdSerialMonitoring(InterworkPrinterInfo printerInfo) : base(printerInfo)
        {
            InterworkType = InterworkType.HHD;
        }

        /// <summary>
        /// Overrides Connect without calling the base. PrinterInfo is read only for the log, and
        /// IsConnected is false after every call.
        /// </summary>
        public override void Connect()
        {
            FireOnInterworkLog(LogLevel.Warning, "HHD 시리얼 모니터링 드라이버가 이 빌드에 포함되어 있지 않습니다. Port : {0}", PrinterInfo.ConnectPort);
            IsConnected = false;
        }
    }
}
