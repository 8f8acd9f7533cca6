using System.Windows;
using System.Windows.Controls;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
    /// <summary>
    /// ModifyPassword.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ModifyPassword
    {
        /// <summary>
        /// The UserControl base comes from the XAML root of the generated part.
        /// </summary>
        public ModifyPassword()
        {
            InitializeComponent();
        }
    }
}
