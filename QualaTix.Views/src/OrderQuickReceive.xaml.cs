/*
 * Code-behind for an order panel that scrolls its outer scroll viewer from wheel input over the
 * menu list and moves a focused text box's caret to the end.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualaTix.Views
{
	/// <summary>
	/// OrderQuickReceive.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderQuickReceive : UserControl
	{
		public OrderQuickReceive()
		{
			InitializeComponent();
		}

		private void OrderMenuInfoList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			svMainScrollViewer.ScrollToVerticalOffset(svMainScrollViewer.VerticalOffset - e.Delta);
		}

		private void TextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			var tb = (TextBox)sender;
			// Placing the caret after the last character makes typing append.
			tb.CaretIndex = tb.Text.Length;
		}
	}
}
