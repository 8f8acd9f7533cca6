/*
 * Code-behind for a WPF window that only builds its XAML-defined content and closes itself when
 * the close button's click handler runs.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// OrderPaymentCancelNotifyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderPaymentCancelNotifyWindow : Window
    {
        public OrderPaymentCancelNotifyWindow()
        {
            this.InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
