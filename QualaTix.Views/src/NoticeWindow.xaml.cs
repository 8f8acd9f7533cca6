/*
 * Drives a notice window with two scrollable areas: a named content ScrollViewer and the notice
 * ListBox, whose inner ScrollViewer has no name in XAML and so must be found in the visual tree.
 * That lookup runs on load and again before each list scroll click, and it stores its result in a
 * read-only dependency property so later calls reuse it. The up and down buttons for both areas
 * move in fixed 50-unit steps. Selecting a notice scrolls it into view, and clicking a TextBlock
 * opens the link in its Tag when that link is an absolute http or https address.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QualaTix.Views
{
    /// <summary>
    /// NoticeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NoticeWindow : Window
    {
        public NoticeWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Loaded runs after the templates are applied, so the ListBox normally has its visual
        /// children by now, and the cached ScrollViewer can be filled before any scroll button is
        /// pressed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.GetlbNoticeListScrollViewer();
        }

        private void ContentScrollUp_Click(object sender, RoutedEventArgs e)
        {
            // Each click moves the view 50 units. The ScrollViewer keeps the offset within its
            // scrollable range, so clicks at the top or bottom change nothing.
            svContent.ScrollToVerticalOffset(svContent.VerticalOffset - 50);
        }

        private void ContentScrollDown_Click(object sender, RoutedEventArgs e)
        {
            svContent.ScrollToVerticalOffset(svContent.VerticalOffset + 50);
        }

        private void ListScrollUp_Click(object sender, RoutedEventArgs e)
        {
            // The lookup is repeated here because it may have found nothing at load time; if it
            // still fails, the click is ignored.
            if (this.GetlbNoticeListScrollViewer())
            {
                NoticeListScrollViewer.ScrollToVerticalOffset(NoticeListScrollViewer.VerticalOffset - 50);
            }
        }

        private void ListScrollDown_Click(object sender, RoutedEventArgs e)
        {
            if (this.GetlbNoticeListScrollViewer())
            {
                NoticeListScrollViewer.ScrollToVerticalOffset(NoticeListScrollViewer.VerticalOffset + 50);
            }
        }

        /// <summary>
        /// Finds the ListBox's ScrollViewer by reading the first visual child of lbNoticeList as a
        /// Decorator and taking its Child. The result is cached, so the tree is only walked while
        /// the property is still null. The method returns whether a ScrollViewer is now available.
        /// </summary>
        private bool GetlbNoticeListScrollViewer()
        {
            if (this.NoticeListScrollViewer == null)
            {
                if (0 < VisualTreeHelper.GetChildrenCount(lbNoticeList))
                {
                    Decorator decorator = VisualTreeHelper.GetChild(lbNoticeList, 0) as Decorator;

                    this.NoticeListScrollViewer = decorator.Child as ScrollViewer;
                }
            }

            return this.NoticeListScrollViewer != null;
        }

        private void lbNoticeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the newly selected notice visible in the list, scrolling the list as far as
            // needed.
            this.lbNoticeList.ScrollIntoView(lbNoticeList.SelectedItem);
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region NoticeListScrollViewer 4 - 통지 목록 스크롤바 Viewer
        public ScrollViewer NoticeListScrollViewer
        {
            get { return (ScrollViewer)GetValue(NoticeListScrollViewerProperty); }
            // The setter is private and goes through the property key, so only this window can
            // store the ScrollViewer, while other code can still read it.
            private set { SetValue(NoticeListScrollViewerPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey NoticeListScrollViewerPropertyKey
            = DependencyProperty.RegisterReadOnly("NoticeListScrollViewer", typeof(ScrollViewer), typeof(NoticeWindow), new PropertyMetadata());

        protected static readonly DependencyProperty NoticeListScrollViewerProperty
            = NoticeListScrollViewerPropertyKey.DependencyProperty;
        #endregion

        /// <summary>Textblock의 링크 클릭 이벤트</summary>
        private void TextBlock_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;

            if (textBlock != null)
            {
                if (textBlock.Tag != null && !string.IsNullOrEmpty(textBlock.Tag.ToString()))
                {
                    Uri link;
                    // Only absolute http and https links are opened; relative paths, other schemes
                    // and text that cannot be parsed return without doing anything.
                    if (!Uri.TryCreate(textBlock.Tag.ToString(), UriKind.Absolute, out link)
                        || (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps))
                    {
                        return;
                    }

                    try
                    {
                        // The Tag text is handed to Process.Start, and any failure is written to
                        // the console instead of escaping the mouse handler.
                        System.Diagnostics.Process.Start(textBlock.Tag.ToString());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("System.Diagnostics.Process.Start(textBlock.Tag.ToString()); link: " + ex.Message);
                    }
                }
            }
        }
    }
}
