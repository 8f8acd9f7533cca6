using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QualaTix.ViewModels;

namespace QualaTix.Views
{
    /// <summary>
    /// OrderMemoWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderMemoWindow : Window
    {
        #region - Constructors -

        public OrderMemoWindow()
        {
            // Creates the named elements, such as svMainScrollViewer and lbMemoList, that the
            // handlers below use.
            InitializeComponent();
        }

        #endregion

        #region - Event -

        /// <summary>
        /// 리스트박스 마우스 휠 이벤트
        /// </summary>
        private void lbMemoList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel is routed to the outer viewer, as in the option window; Delta +120 scrolls
            // up 120.
            this.svMainScrollViewer.ScrollToVerticalOffset(this.svMainScrollViewer.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// 닫기 버튼
        /// </summary>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            // Closing handlers can still cancel this.
            this.Close();
        }

        /// <summary>
        /// The delete button of a memo row hands the view model the Hashtable it expects: the
        /// command under "Commnad" and the row's MemoData under "Item".
        /// </summary>
        private void btnMemoDelete_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as OrderMemoWindowVM)?.ListBoxItemButtonCommand.Execute(
                new Hashtable { { "Commnad", "Delete" }, { "Item", ((FrameworkElement)sender).DataContext } });
        }

        /// <summary> 메모 배경 및 전경 변경 텍스트 박스 침범시
        /// </summary>
        private void txtMemo_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a memo TextBox inside a row does not select that row by itself, so the
            // row's data item is selected here. It relies on the sender being a FrameworkElement
            // from the item template.
            lbMemoList.SelectedItem = (sender as FrameworkElement).DataContext;
        }

        /// <summary>
        /// 스크롤 업 버튼
        /// </summary>
        private void ScrollUp_Click(object sender, RoutedEventArgs e)
        {
            // Fixed 50 step per repeat while the button is held.
            this.svMainScrollViewer.ScrollToVerticalOffset(this.svMainScrollViewer.VerticalOffset - 50);
        }

        /// <summary>
        /// 스크롤 다운 버튼
        /// </summary>
        private void ScrollDown_Click(object sender, RoutedEventArgs e)
        {
            // Same 50 step, downward. ScrollViewer keeps the offset within its scrollable range,
            // so holding the button stops at the end.
            this.svMainScrollViewer.ScrollToVerticalOffset(this.svMainScrollViewer.VerticalOffset + 50);
        }

        #endregion
    }
}
