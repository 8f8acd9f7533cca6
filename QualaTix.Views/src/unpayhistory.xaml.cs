using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// Interaction logic for UnpayHistory.xaml
    /// </summary>
    public partial class UnpayHistory : UserControl
    {
        /// <summary>
        /// All layout comes from the XAML; this class adds no logic.
        /// </summary>
        public UnpayHistory()
        {
            InitializeComponent();
        }
    }
}
