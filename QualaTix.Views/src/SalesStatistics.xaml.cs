/*
 * Keeps the totals row, a separate Grid under the sales data grid, lined up with the grid's
 * columns after every layout pass. The totals row has eleven column definitions, matched against
 * five data grid columns. The first and last data grid columns map one to one onto totals columns
 * 0 and 10. Data grid columns 1, 2 and 3 are each split into three equal totals-row columns.
 */
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// Interaction logic for SalesStatistics.xaml
    /// </summary>
    public partial class SalesStatistics : UserControl
    {
        public SalesStatistics()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every LayoutUpdated, so resized columns carry over. For example, a data grid
        /// column 1 that is 150 pixels wide gives totals columns 1, 2 and 3 of 50 pixels each.
        /// </summary>
        private void DataGridSales_LayoutUpdated(object sender, System.EventArgs e)
        {
            GridTotalRow.ColumnDefinitions[0].Width = new System.Windows.GridLength(DataGridSales.Columns[0].ActualWidth, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[1].Width = new System.Windows.GridLength(DataGridSales.Columns[1].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[2].Width = new System.Windows.GridLength(DataGridSales.Columns[1].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[3].Width = new System.Windows.GridLength(DataGridSales.Columns[1].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[4].Width = new System.Windows.GridLength(DataGridSales.Columns[2].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[5].Width = new System.Windows.GridLength(DataGridSales.Columns[2].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[6].Width = new System.Windows.GridLength(DataGridSales.Columns[2].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[7].Width = new System.Windows.GridLength(DataGridSales.Columns[3].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[8].Width = new System.Windows.GridLength(DataGridSales.Columns[3].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[9].Width = new System.Windows.GridLength(DataGridSales.Columns[3].ActualWidth / 3, System.Windows.GridUnitType.Pixel);
            GridTotalRow.ColumnDefinitions[10].Width = new System.Windows.GridLength(DataGridSales.Columns[4].ActualWidth, System.Windows.GridUnitType.Pixel);
        }
    }
}
