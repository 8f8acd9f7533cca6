using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// Interaction logic for StatisticsMain.xaml
    /// </summary>
    public partial class StatisticsMain : UserControl
    {
        /// <summary>
        /// All layout comes from the XAML; this class adds no logic.
        /// </summary>
        public StatisticsMain()
        {
            InitializeComponent();
        }
    }
}
