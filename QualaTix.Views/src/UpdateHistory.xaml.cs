using System.Windows;
using System.Windows.Controls;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
    /// <summary>
    /// UpdateHistory.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UpdateHistory : UserControl
    {
        public UpdateHistory()
        {
            // This builds the control from the XAML and does no other setup.
            InitializeComponent();
        }
    }
}
