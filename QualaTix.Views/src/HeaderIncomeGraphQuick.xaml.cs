/*
 * Code-behind for a WPF user control that adds no logic beyond loading its XAML-defined content.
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
    /// HeaderIncomeGraphQuick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HeaderIncomeGraphQuick : UserControl
    {
        public HeaderIncomeGraphQuick()
        {
            // Builds the visual tree from XAML; it must run before any named element is touched.
            InitializeComponent();
        }
    }
}
