/*
 * Code-behind for a WPF user control whose layout and bindings live entirely in its XAML markup.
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
    /// HeaderIncomeGraph.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HeaderIncomeGraph : UserControl
    {
        public HeaderIncomeGraph()
        {
            // Loads the XAML markup; named elements stay null until this returns.
            InitializeComponent();
        }
    }
}
