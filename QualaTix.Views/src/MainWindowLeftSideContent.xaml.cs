/*
 * Code-behind for a WPF user control; its layout and behavior are declared entirely in its XAML
 * markup.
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
    /// MainWindowLeftSideContent.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindowLeftSideContent : UserControl
    {
        public MainWindowLeftSideContent()
        {
            // Loads the XAML content; named parts become usable only after this call completes.
            InitializeComponent();
        }
    }
}
