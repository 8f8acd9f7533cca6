/*
 * Code-behind for a WPF window whose only behaviour is building its XAML-defined content and
 * closing itself when the close button is clicked.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// ContactInfoWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ContactInfoWindow : Window
    {
        public ContactInfoWindow()
        {
            this.InitializeComponent();
        } 

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
