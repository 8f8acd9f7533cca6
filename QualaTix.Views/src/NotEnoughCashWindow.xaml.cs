/*
 * Code-behind for a window that shows its XAML-defined content, with a close button handler that
 * simply shuts the window.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// NotEnoughCashWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NotEnoughCashWindow : Window
    {
        public NotEnoughCashWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
