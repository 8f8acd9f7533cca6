using System.Windows;
using System.Windows.Controls;
using QualaTix.Common;
using QualaTix.Views.Properties;

namespace QualaTix.Views
{
    /// <summary>
    /// FirstLoginWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FirstLoginWindow : Window
    {
        public FirstLoginWindow()
        {
            // Only loads the layout defined in XAML; this window has no logic of its own.
            InitializeComponent();
        }
    }
}
