/*
 * Describes one receipt printer's setup: receipt type, model, port and baud rate, defaulting to
 * 9600 baud and the not-in-use port value.
 */
namespace QualaTix.Models
{
    public class PrinterInfo
    {
        public int BaudRate { get; set; } = 9600;
        public string Port { get; set; } = StringDic.NOT_USE_PIRNT;

        public PrinterInfo()
        {
        }
        /// <summary>
        /// Copies all four settings from another instance; a null argument throws.
        /// </summary>
        public PrinterInfo(PrinterInfo printerInfo)
        {
            ReceipeType = printerInfo.ReceipeType;
            Model = printerInfo.Model;
            BaudRate = printerInfo.BaudRate;
            Port = printerInfo.Port;
        }

        public PrintReceiptType ReceipeType { get; set; }
        public PrinterModelType Model { get; set; }
        public override string ToString() => $"{ReceipeType} {Port} {BaudRate}";
    }
}
