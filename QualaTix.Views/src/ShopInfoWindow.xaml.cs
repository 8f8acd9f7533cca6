/*
 * WPF code-behind window that loads its XAML-defined layout when constructed and closes itself
 * from a click handler.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// ShopInfoWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShopInfoWindow : Window
    {
        public ShopInfoWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
