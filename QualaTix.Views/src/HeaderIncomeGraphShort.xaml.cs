/*
 * Code-behind for a WPF user control; its appearance and bindings are declared entirely in the
 * XAML markup.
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
    /// HeaderIncomeGraphShort.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HeaderIncomeGraphShort : UserControl
    {
        public HeaderIncomeGraphShort()
        {
            // Loads the XAML content; named parts are unusable until this call completes.
            InitializeComponent();
        }
    }
}
