/*
 * Makes Enter, Up and Down in a data grid move the selection one row, skipping collapsed rows,
 * instead of using the grid's own key handling. Once it lands on a row, that row becomes both the
 * selected item and the current cell in the first column.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
    /// <summary>
    /// CashHistory.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CashHistory
    {
        public CashHistory()
        {
            this.InitializeComponent();
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return takes the same path as Down.
            if (e.Key == Key.Return || e.Key == Key.Up || e.Key == Key.Down)
            {
                // Marking the key handled stops the grid from moving the selection a second time.
                e.Handled = true;

                DataGrid dataGrid = sender as DataGrid;

                DataGridRow nextRow = null;

                if (e.Key == Key.Up)
                {
                    // An index of 0 or -1 leaves the selection unchanged.
                    if (0 >= dataGrid.SelectedIndex)
                    {
                        return;
                    }

                    dataGrid.SelectedIndex -= 1;
                    // The row is scrolled into view first so its container can be generated;
                    // otherwise ContainerFromIndex may return null.
                    dataGrid.ScrollIntoView(dataGrid.Items[dataGrid.SelectedIndex]);
                    nextRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex) as DataGridRow;

                    // Collapsed rows are stepped over, e.g. from index 5 with row 4 collapsed,
                    // selection ends at 3.
                    while (nextRow != null && nextRow.Visibility == Visibility.Collapsed)
                    {
                        nextRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(--dataGrid.SelectedIndex) as DataGridRow;
                    }
                }
                else
                {
                    // The last row, or an index past it, stops here.
                    if (dataGrid.SelectedIndex >= dataGrid.Items.Count - 1)
                    {
                        return;
                    }

                    dataGrid.SelectedIndex += 1;
                    dataGrid.ScrollIntoView(dataGrid.Items[dataGrid.SelectedIndex]);
                    nextRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex) as DataGridRow;

                    while (nextRow != null && nextRow.Visibility == Visibility.Collapsed)
                    {
                        nextRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(++dataGrid.SelectedIndex) as DataGridRow;
                    }
                }

                // A null container leaves only the index change in place.
                if (nextRow != null)
                {
                    dataGrid.SelectedItem = nextRow.DataContext;
                    dataGrid.CurrentCell = new DataGridCellInfo(nextRow.DataContext, dataGrid.Columns[0]);
                }
            }
        }
    }

}
