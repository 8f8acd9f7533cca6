/*
 * Code-behind for a user control whose constructor loads its XAML-defined layout; no other logic
 * is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QualaTix.ViewModels;
using QualaTix.Common;

namespace QualaTix.Views
{
    /// <summary>
    /// OriginManagement.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OriginManagement : UserControl
    {
        public OriginManagement()
        {
            InitializeComponent();
        }
	}
}
