/*
 * Code-behind for a user control that hides one panel once its layout is loaded and gives three
 * buttons handlers that each copy one text box's text to the system clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QualaTix.ViewModels;
using QualaTix.Common;

namespace QualaTix.Views
{
	/// <summary>
	/// 주문 연동 화면
	/// </summary>
	public partial class OrderInterwork : UserControl
	{
		public OrderInterwork()
		{
			this.InitializeComponent();
			// This must follow InitializeComponent because the named panel exists only after the
			// XAML loads, so the panel starts out hidden.
			spBaeminSignKeyArea.Visibility = Visibility.Collapsed;
		}

		private void btnCopyUserId_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Clipboard.SetText(tbCopyUserId.Text);
		}

		private void btnCopyShopBizNo_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Clipboard.SetText(tbCopyShopBizNo.Text);
		}

		private void btnCopyShopIdx_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Clipboard.SetText(tbCopyShopIdx.Text);
		}
	}
}
