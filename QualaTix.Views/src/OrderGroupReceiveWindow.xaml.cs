using System.Windows;

namespace QualaTix.Views
{
	/// <summary>
	/// OrderGroupReceiveWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderGroupReceiveWindow : Window
	{

		public OrderGroupReceiveWindow()
		{
			InitializeComponent();
		}
		/// <summary>
		/// The close button in this window's own template calls this handler.
		/// </summary>
		private void Close_Button_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
