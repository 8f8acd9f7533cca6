using System.Windows;
using System.Windows.Controls;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
	/// <summary>
	/// PrintSetting.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PrintSetting
    {
        public PrintSetting()
        {
            // The UserControl base comes from the XAML root of the generated part.
            InitializeComponent();
        }
    }
}
