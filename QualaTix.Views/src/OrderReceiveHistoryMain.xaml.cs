using System.Windows.Controls;

namespace QualaTix.Views
{
	/// <summary>
	/// OrderReceiveHistoryMain.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderReceiveHistoryMain : UserControl
	{
		public OrderReceiveHistoryMain()
		{
			// The search box and filter toggles exist only after this call.
			InitializeComponent();
		}
	}
}
