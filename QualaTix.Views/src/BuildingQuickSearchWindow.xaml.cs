/*
 * Code-behind for a building filter dialog whose only logic is closing itself on a button click.
 */
using System.Windows;
using QualaTix.Common;

namespace QualaTix.Views
{
    public partial class BuildingFilterEditWindow : Window
	{
		public BuildingFilterEditWindow()
		{
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
		{
			Close();
        }
	}
}
