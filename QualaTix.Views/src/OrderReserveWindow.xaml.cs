/*
 * Window that shows order-reserve content, with a button that closes it.
 */
using System.Windows;

using QualaTix.Common;

using System.Windows.Controls;

namespace QualaTix.Views
{
	public partial class OrderReserveWindow : Window
	{
		public OrderReserveWindow()
		{
			InitializeComponent();
		}

		private void Close_Button_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}	
	}
}
