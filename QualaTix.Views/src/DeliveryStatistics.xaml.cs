/*
 * Keeps the totals row, a separate Grid under the sales data grid, lined up with the grid: after
 * each layout pass, the first five totals-row columns are given the widths of the grid's first
 * five columns.
 */
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// Interaction logic for DeliveryStatistics.xaml
    /// </summary>
    public partial class DeliveryStatistics : UserControl
    {
        public DeliveryStatistics()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Widths are copied from ActualWidth as fixed pixel sizes, so user column resizing carries
        /// over; both sides need at least five columns.
        /// </summary>
        private void DataGridSales_LayoutUpdated(object sender, System.EventArgs e)
        {
            GridTotalRow.ColumnDefinitions[0].Width = new System.Windows.GridLength(DataGridSales.Columns[0].ActualWidth, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[1].Width = new System.Windows.GridLength(DataGridSales.Columns[1].ActualWidth, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[2].Width = new System.Windows.GridLength(DataGridSales.Columns[2].ActualWidth, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[3].Width = new System.Windows.GridLength(DataGridSales.Columns[3].ActualWidth, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[4].Width = new System.Windows.GridLength(DataGridSales.Columns[4].ActualWidth, System.Windows.GridUnitType.Pixel);
            
        }
    }
}
