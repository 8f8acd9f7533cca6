using System.Windows;

namespace QualaTix.Views
{
	/// <summary>
	/// CardDepositResultWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class CardDepositResultWindow : Window
	{
		public CardDepositResultWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Closing only dismisses the result dialog; the deposit result itself is not changed here.
		/// </summary>
		private void Close_Button_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
