using System.Windows;

namespace QualaTix.Views
{
	/// <summary>
	/// OrderGroupDeliveryTimeWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderGroupDeliveryTimeWindow : Window
	{
		public OrderGroupDeliveryTimeWindow()
		{
			InitializeComponent();
		}

		private void Close_Button_Click(object sender, RoutedEventArgs e)
		{
			// Close raises Closing, where a handler can cancel it and keep the window open.
			this.Close();
		}
	}
}
