/*
 * Code-behind for a WPF user control with no behavior of its own beyond its XAML definition.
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
    /// HeaderIncomeGraphShortQuick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HeaderIncomeGraphShortQuick : UserControl
    {
        public HeaderIncomeGraphShortQuick()
        {
            // Builds the control from its XAML markup; code using named elements must follow this
            // call.
            InitializeComponent();
        }
    }
}
