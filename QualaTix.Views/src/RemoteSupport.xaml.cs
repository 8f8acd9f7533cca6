using System.Windows;
using System.Windows.Controls;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
    /// <summary>
    /// RemoteSupport.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RemoteSupport : UserControl
    {
        public RemoteSupport()
        {
            // This builds the control from the XAML and does no other setup.
            InitializeComponent();
        }
    }
}
