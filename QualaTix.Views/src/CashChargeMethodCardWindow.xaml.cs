using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
	/// <summary>
	/// CashChargeMethodCardWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class CashChargeMethodCardWindow : Window
	{
		public CashChargeMethodCardWindow()
		{
			InitializeComponent();

			// The hook is attached on each DataContext change, so a view model set after
			// construction still gets ScrollToTopAction; other DataContext types are ignored.
			DataContextChanged += (s, e) =>
			{
				if (DataContext is CashChargeMethodCardWindowVM vm)
				{
					vm.ScrollToTopAction = () => TermsScrollViewer.ScrollToTop();
				}
			};
		}

		private void Close_Button_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void PasswordBox_TextInput(object sender, TextCompositionEventArgs e)
		{
		}

		private void PasswordBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// 입력된 텍스트가 숫자가 아니거나 공백인 경우 입력 무시
			e.Handled = string.IsNullOrWhiteSpace(e.Text) || !e.Text.All(char.IsDigit);
		}

		/// <summary>
		/// Space often arrives as a key press without PreviewTextInput, so it is blocked here as
		/// well.
		/// </summary>
		private void PasswordBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// 스페이스바 키 입력 무시
			if (e.Key == Key.Space)
			{
				e.Handled = true;
			}
		}

		private void PasswordBox_Pasting(object sender, DataObjectPastingEventArgs e)
		{
			// Data with no Unicode text is refused outright, so only text made only of digits can
			// be pasted.
			if (e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
			{
				var text = e.SourceDataObject.GetData(DataFormats.UnicodeText, true) as string ?? "";

				// 텍스트가 공백이거나 숫자가 아닌 포함되어 있으며 기본 동작 취소
				if (string.IsNullOrWhiteSpace(text) || text.Any(char.IsWhiteSpace) || !text.All(char.IsDigit))
				{
					e.CancelCommand();
					return;
				}
			}
			else
			{
				// 기본 동작 취소
				e.CancelCommand();
			}
		}
	}
}
