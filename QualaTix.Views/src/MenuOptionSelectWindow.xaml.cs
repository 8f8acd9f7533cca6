using System.Windows;
using System.Windows.Input;

namespace QualaTix.Views
{
    /// <summary>
    /// MenuOptionSelectWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MenuOptionSelectWindow : Window
    {
        #region - Constructors -

        public MenuOptionSelectWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region - Event -

        /// <summary>
        /// 마우스 휠 이벤트
        /// </summary>
        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The ListBox's own scroller would swallow the wheel, so the outer viewer is moved
            // instead. Delta is positive when the wheel rolls up, e.g. +120 lowers the offset by
            // 120; offsets past either end are clamped.
            this.svMainScrollViewer.ScrollToVerticalOffset(this.svMainScrollViewer.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// 닫기 버튼
        /// </summary>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 스크롤 업 버튼
        /// </summary>
        private void ScrollUp_Click(object sender, RoutedEventArgs e)
        {
            // RepeatButton keeps raising Click while held, so each repeat moves up a fixed 50.
            this.svMainScrollViewer.ScrollToVerticalOffset(this.svMainScrollViewer.VerticalOffset - 50);
        }

        /// <summary>
        /// 스크롤 다운 버튼
        /// </summary>
        private void ScrollDown_Click(object sender, RoutedEventArgs e)
        {
            // Same fixed 50 step downward; the offset stops at the scrollable height.
            this.svMainScrollViewer.ScrollToVerticalOffset(this.svMainScrollViewer.VerticalOffset + 50);
        }

        #endregion
    }
}
