using System.Windows;
using System.Windows.Controls;




namespace QualaTix.Views
{
    /// <summary>
    /// MessageMain.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MessageMain : UserControl
    {
        /// <summary>
        /// Chat room list with rider and company filter toggles, defined in markup only.
        /// </summary>
        public MessageMain()
        {
            InitializeComponent();
        }
    }
}
