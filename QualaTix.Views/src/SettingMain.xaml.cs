/*
 * Scrolls a horizontal settings strip smoothly from two button handlers. Each click starts a
 * background task that repeatedly posts a fixed-size offset step to the UI thread and sleeps 5 ms
 * between steps, so the view glides instead of jumping. Both directions share one step-size field,
 * and a new click does not stop a task that is already running.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;

namespace QualaTix.Views
{
    /// <summary>
    /// SettingMain.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingMain : UserControl
    {
        // StckPanel 이동거리
        private double _stapMoveLength = 10;

        public SettingMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 왼쪽 스크롤버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftScrollButton_Click(object sender, RoutedEventArgs e)
        {
            // The loop bound is the offset at click time, so the left scroll keeps stepping until
            // it passes the start; for example, offset 35 runs at i=0, 10, 20 and 30, which is
            // four steps of 10, and ScrollToHorizontalOffset clamps the result at zero.
            var svSettingsWidth = this.svSettings.HorizontalOffset;

            Task.Factory.StartNew(() =>
            {
                var i = 0.0;
                while (svSettingsWidth >= i)
                {
                    // Dispatcher.Invoke is needed because only the UI thread may touch the
                    // ScrollViewer, and it blocks the task until each step is applied.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal,
                        (Action)(() =>
                        {
                            this.svSettings.ScrollToHorizontalOffset(this.svSettings.HorizontalOffset - this._stapMoveLength);
                        }));
                    Thread.Sleep(5);

                    i = i + this._stapMoveLength;
                }
            });
        }

        /// <summary>
        /// 오른쪽 스크롤버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightScrollButton_Click(object sender, RoutedEventArgs e)
        {
            // The right distance is the content overflow plus the current offset, or 25 at the
            // start; for example, content 800, viewer 500 and offset 0 give 325, which takes 33
            // steps of 10.
            var svSettingsWidth = this.spSettignsContent.ActualWidth - this.svSettings.ActualWidth + (this.svSettings.HorizontalOffset == 0 ? 25 : this.svSettings.HorizontalOffset);

            Task.Factory.StartNew(() =>
            {
                var i = 0.0;
                while (svSettingsWidth >= i)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal,
                        (Action)(() =>
                        {
                            this.svSettings.ScrollToHorizontalOffset(this.svSettings.HorizontalOffset + this._stapMoveLength);
                        }));
                    Thread.Sleep(5);

                    i = i + this._stapMoveLength;
                }
            });
        }
    }
}
