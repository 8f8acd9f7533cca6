using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// AdvertisePopupWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AdvertisePopupWindow : Window
    {
        /// <summary>
        /// Advertising popup window; its content comes entirely from markup.
        /// </summary>
        public AdvertisePopupWindow()
        {
            InitializeComponent();
        }
    }
}
