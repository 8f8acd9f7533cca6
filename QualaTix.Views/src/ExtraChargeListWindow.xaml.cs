/*
 * Window code-behind whose only behavior is loading its XAML layout and closing itself from a
 * button handler.
 */
using System.Windows;
using System.Windows.Controls;
namespace QualaTix.Views
{
    public partial class ExtraChargeListWindow : Window
    {
        public ExtraChargeListWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
