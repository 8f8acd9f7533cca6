/*
 * Code-behind for a WPF window: the constructor builds its XAML layout and a click handler closes
 * the window.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// UnpayCashWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UnpayCashWindow : Window
    {
        public UnpayCashWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
