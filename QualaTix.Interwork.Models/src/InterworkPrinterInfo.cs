/*
 * Holds the settings for one printer link: connect, virtual and output serial ports with their
 * baud rates, an order access path code, an output printer model and a use flag. The copy
 * constructor duplicates another instance field by field.
 */
using QualaTix.Models;
namespace QualaTix.Interwork.Models
{
	/// <summary>연동 프린터</summary>
	public class InterworkPrinterInfo
	{
		/// <summary>
		/// All three baud rates start at 9600 until configured.
		/// </summary>
		public int ConnectPortBaudRate
		{
			get;
			set;
		} = 9600;

		public int VirtualPortBaudRate
		{
			get;
			set;
		} = 9600;

		public int OutputPortBaudRate
		{
			get;
			set;
		} = 9600;

		/// <summary>
		/// Each instance gets its own new ETC code, so default instances do not share one object.
		/// </summary>
		public CommonCode OrderAccessPathCode
		{
			get;
			set;
		} = new CommonCode("ETC", "기타");

		public string ConnectPort
		{
			get;
			set;
		} = string.Empty;

		public string VirtualPort
		{
			get;
			set;
		} = string.Empty;

		public string OutputPort
		{
			get;
			set;
		} = string.Empty;

		public PrinterModelType OutPrinterModelType
		{
			get;
			set;
		} = PrinterModelType.RemoteOrder;

		/// <summary>
		/// Starts false, as any bool does, so a new printer entry is off until enabled.
		/// </summary>
		public bool IsUse
		{
			get;
			set;
		}

		public InterworkPrinterInfo()
		{
		}

		/// <summary>
		/// A null argument throws NullReferenceException on the first property read.
		/// </summary>
		public InterworkPrinterInfo(InterworkPrinterInfo interworkPrinterInfo)
		{
			this.IsUse = interworkPrinterInfo.IsUse;
			this.ConnectPortBaudRate = interworkPrinterInfo.ConnectPortBaudRate;
			this.VirtualPortBaudRate = interworkPrinterInfo.VirtualPortBaudRate;
			this.OutputPortBaudRate = interworkPrinterInfo.OutputPortBaudRate;
			// Builds a new CommonCode from the source's code, so the copy does not hold the same
			// object; the port strings can be shared because strings are immutable.
			this.OrderAccessPathCode = new CommonCode(interworkPrinterInfo.OrderAccessPathCode);
			this.ConnectPort = interworkPrinterInfo.ConnectPort;
			this.VirtualPort = interworkPrinterInfo.VirtualPort;
			this.OutputPort = interworkPrinterInfo.OutputPort;
			this.OutPrinterModelType = interworkPrinterInfo.OutPrinterModelType;
		}
	}
}
