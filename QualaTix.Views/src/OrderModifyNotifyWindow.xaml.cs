/*
 * Code-behind for a WPF window whose up and down buttons scroll the dgOrderModifyInfoList control
 * by fixed steps. The ScrollViewer inside that control's visual template is found once, cached in
 * a read-only dependency property, and reused. The lookup runs on Loaded and again on each scroll
 * click, because the template's children may not exist until the control is rendered.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QualaTix.Views
{
    /// <summary>
    /// OrderModifyNotifyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderModifyNotifyWindow : Window
    {
        protected static readonly DependencyProperty OrderModifyInfoListScrollViewerProperty;
        /// <summary>
        /// The key stays private, so only this class can set the cached ScrollViewer, while others
        /// read it through the public property.
        /// </summary>
        private static readonly DependencyPropertyKey OrderModifyInfoListScrollViewerPropertyKey;

        static OrderModifyNotifyWindow()
        {
            OrderModifyInfoListScrollViewerPropertyKey = DependencyProperty.RegisterReadOnly("OrderModifyInfoListScrollViewer", typeof(ScrollViewer), typeof(OrderModifyNotifyWindow), new PropertyMetadata());
            OrderModifyInfoListScrollViewerProperty = OrderModifyInfoListScrollViewerPropertyKey.DependencyProperty;
        }


        public OrderModifyNotifyWindow()
        {
            this.InitializeComponent();
        }


        public ScrollViewer OrderModifyInfoListScrollViewer
        {
            get { return (ScrollViewer)GetValue(OrderModifyInfoListScrollViewerProperty); }
            private set { SetValue(OrderModifyInfoListScrollViewerPropertyKey, value); }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the cache early once the visual tree exists; the result is ignored because
            // each scroll click retries the lookup.
            GetdgOrderModifyInfoListScrollViewer();
        }

        private void ScrollUp_Click(object sender, RoutedEventArgs e)
        {
            if (GetdgOrderModifyInfoListScrollViewer())
            {
                // Steps the offset back by 20, e.g. an offset of 50 becomes 30.
                this.OrderModifyInfoListScrollViewer.ScrollToVerticalOffset(
                  this.OrderModifyInfoListScrollViewer.VerticalOffset - 20);
            }

        }

        private void ScrollDown_Click(object sender, RoutedEventArgs e)
        {
            if (GetdgOrderModifyInfoListScrollViewer())
            {
                this.OrderModifyInfoListScrollViewer.ScrollToVerticalOffset(
                    this.OrderModifyInfoListScrollViewer.VerticalOffset + 20);
            }

        }

        /// <summary>
        /// Returns true only when a ScrollViewer is cached; the search runs only while the cache is
        /// empty and expects the grid's first visual child to be a Decorator wrapping the
        /// ScrollViewer.
        /// </summary>
        private bool GetdgOrderModifyInfoListScrollViewer()
        {

            if (this.OrderModifyInfoListScrollViewer == null)
            {
                // With no visual children yet, nothing is cached and the calling scroll handler
                // does nothing.
                if (VisualTreeHelper.GetChildrenCount(this.dgOrderModifyInfoList) > 0)
                {
                    Decorator border =
                  VisualTreeHelper.GetChild(this.dgOrderModifyInfoList, 0) as Decorator;
                    this.OrderModifyInfoListScrollViewer = border.Child as ScrollViewer;
                }
            }
            return this.OrderModifyInfoListScrollViewer != null;
        }

        

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
