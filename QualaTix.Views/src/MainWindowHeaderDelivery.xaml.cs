/*
 * Code-behind for a WPF user control that only loads the content declared in its XAML markup.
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
    /// MainWindowHeaderDelivery.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindowHeaderDelivery : UserControl
    {
        public MainWindowHeaderDelivery()
        {
            // Builds the visual tree from XAML; it must run before named elements are accessed.
            InitializeComponent();
        }
    }
}
