/*
 * Code-behind for a sales summary control that only loads its markup; the grid's layout-updated
 * handler performs no work.
 */
using System;
using System.Windows;
using System.Windows.Controls;



using System.Linq.Expressions;
using System.Windows.Controls.Primitives;

namespace QualaTix.Views
{
    /// <summary>
    /// SalesStatisticsQuick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SalesStatisticsQuick : UserControl
    {
        public SalesStatisticsQuick()
        {
            InitializeComponent();
        }

        private void DataGridSales_LayoutUpdated(object sender, EventArgs e)
        {
        }
    }
}
