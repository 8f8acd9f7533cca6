using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// CardDepositHistory.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CardDepositHistory : UserControl
    {
        /// <summary>
        /// Card deposit history view; its layout comes entirely from markup.
        /// </summary>
        public CardDepositHistory()
        {
            InitializeComponent();
        }
    }
}
