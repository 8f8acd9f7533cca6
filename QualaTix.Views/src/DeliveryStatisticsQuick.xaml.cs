using System.Windows;
using System.Windows.Controls;



using System.Linq.Expressions;

namespace QualaTix.Views
{
    /// <summary>
    /// DeliveryStatisticsQuick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DeliveryStatisticsQuick : UserControl
    {
        /// <summary>
        /// Delivery statistics grid with a totals row below it; no code-behind handlers.
        /// </summary>
        public DeliveryStatisticsQuick()
        {
            // All content comes from the XAML, and InitializeComponent is the only setup.
            InitializeComponent();
        }        
    }
}
