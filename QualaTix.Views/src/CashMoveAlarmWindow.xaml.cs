/*
 * Window code-behind that only loads its XAML layout and closes when the close button is clicked.
 */
using System.Windows;
namespace QualaTix.Views
{
    public partial class CashMoveAlarmWindow : Window
    {
        public CashMoveAlarmWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
