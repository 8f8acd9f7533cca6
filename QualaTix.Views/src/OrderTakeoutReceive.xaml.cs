/*
 * Code-behind for a takeout order panel that forwards mouse-wheel movement over the menu list to
 * the main scroll viewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QualaTix.Common;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
	/// <summary>
	/// OrderTakeoutReceive.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderTakeoutReceive : UserControl
	{
		public OrderTakeoutReceive()
		{
			InitializeComponent();
		}

		private void OrderMenuInfoList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Wheel-up gives a positive Delta, so a Delta of 120 lowers the offset by 120.
			svMainScrollViewer.ScrollToVerticalOffset(svMainScrollViewer.VerticalOffset - e.Delta);
		}
	}
}
