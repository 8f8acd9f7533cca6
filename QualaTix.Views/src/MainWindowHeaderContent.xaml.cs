/*
 * Code-behind for a WPF user control whose whole content and bindings come from its XAML markup.
 */
namespace QualaTix.Views
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using QualaTix.ViewModels;
    using System.Windows.Threading;

    /// <summary>
    /// MainWindowHeaderContent.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindowHeaderContent : UserControl
    {
        public MainWindowHeaderContent()
        {
            // Loads the XAML markup; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
