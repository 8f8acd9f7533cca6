using System.Windows.Controls;

namespace QualaTix.Views
{
	/// <summary>
	/// OrderReceiveHistoryInfo.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderReceiveHistoryInfo : UserControl
	{
		public OrderReceiveHistoryInfo()
		{
			// The two radio buttons named in the markup stay null until this runs.
			InitializeComponent();
		}
	}
}
