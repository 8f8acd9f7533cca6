using System.Windows.Controls;

namespace QualaTix.Views
{
	/// <summary>
	/// OrderReceiveListInfo.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderReceiveListInfo : UserControl
	{
		public OrderReceiveListInfo()
		{
			// The radio buttons and keyboard toggle are created only by this call.
			InitializeComponent();
		}
	}
}
