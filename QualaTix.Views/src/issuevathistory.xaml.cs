using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// Interaction logic for IssueVatHistory.xaml
    /// </summary>
    public partial class IssueVatHistory : UserControl
    {
        /// <summary>
        /// All layout comes from the XAML; this class adds no logic.
        /// </summary>
        public IssueVatHistory()
        {
            InitializeComponent();
        }
    }
}
