using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
	/// <summary>
	/// OrderMenuInfoList.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderMenuInfoList : UserControl
	{
        /// <summary>
        /// Only loads the XAML-defined content; no handlers are attached here.
        /// </summary>
        public OrderMenuInfoList()
		{
			InitializeComponent();
		}
    }
}
