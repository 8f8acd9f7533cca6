/*
 * Window code-behind whose only behavior is loading its XAML and closing when its close button
 * fires.
 */
using System.Windows;

namespace QualaTix.Views
{
    public partial class FoodCostAlarmWindow : Window
    {
        public FoodCostAlarmWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

}
