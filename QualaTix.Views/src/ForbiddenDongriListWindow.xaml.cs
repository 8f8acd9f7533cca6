/*
 * Code-behind for a window that shows its XAML-defined content, with a single close button handler
 * that shuts the window.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// ForbiddenDongriListWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ForbiddenDongriListWindow : Window
    {
        public ForbiddenDongriListWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
