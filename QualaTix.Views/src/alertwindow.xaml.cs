/*
 * A small alert dialog that can show a message in its first text line and closes when its close
 * button is clicked.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// Interaction logic for AlertWindow.xaml
    /// </summary>
    public partial class AlertWindow : Window
    {
        public AlertWindow()
        {
            InitializeComponent();
        }

        public AlertWindow(string message)
        {
            InitializeComponent();
            txtFirstLine.Text = message;
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        
    }
}
