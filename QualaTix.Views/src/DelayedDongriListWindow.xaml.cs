/*
 * Code-behind for a window that only displays its XAML-defined content; the close button handler
 * shuts the window and nothing else happens here.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// DelayedDongriListWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DelayedDongriListWindow : Window
    {
        public DelayedDongriListWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
