/*
 * Code-behind whose constructor only loads the control's XAML-defined layout; no further logic is
 * defined here.
 */
using System.Windows;
using System.Windows.Controls;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
    /// <summary>
    /// 메뉴 관리 페이지
    /// </summary>
    public partial class MenuManagement : UserControl
    {
        public MenuManagement()
        {
            InitializeComponent();
        }
    }
}
