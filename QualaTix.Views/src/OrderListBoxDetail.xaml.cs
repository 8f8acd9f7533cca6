using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    public partial class OrderListBoxDetail : UserControl
    {
        public OrderListBoxDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Orderdetail가 Get될때마다
        /// Refresh된 리스트를 가지도록 Visibility에 의해 Scroll Position 초기화
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged fires on both show and hide, so both scroll viewers are reset each
            // time and every newly shown order starts at the top.
            svMenuAllContent.ScrollToVerticalOffset(0);
            svMemo.ScrollToVerticalOffset(0);
        }
    }
}
