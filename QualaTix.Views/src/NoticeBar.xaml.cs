/*
 * Scrolls notice text horizontally like a ticker when it is too wide for the bar, and leaves it
 * still otherwise. Size changes on a text block or on the content area re-run one layout check per
 * block. That check either pins the block or starts an endless storyboard that slides it leftward.
 * The shared tail block is shown only while scrolling, and the Loaded event is passed on to the
 * view model's command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;




namespace QualaTix.Views
{
    /// <summary>
    /// NoticeBar.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NoticeBar : UserControl
    {
        /// <summary>
        /// Gap in pixels kept on each side of scrolling text; it is also the start offset and the
        /// extra distance travelled past the text's own width.
        /// </summary>
        private int _moveTextBlankWidth = 50;

        public NoticeBar()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // No behaviour library is served, so the bar hands its Loaded event to the view model here.
            (DataContext as QualaTix.ViewModels.NoticeBarVM)?.LoadedCommand.Execute(null);
        }

        private void txtNotice_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;

            SetTextBoxAnimation(textBlock);
        }

        /// <summary>
        /// A resize of the area changes the fit test for both blocks; the tail is checked last, so
        /// its own result decides the tail's visibility.
        /// </summary>
        private void spNoticeContentArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetTextBoxAnimation(txtNoticeHeader);
            SetTextBoxAnimation(txtNoticeTail);
        }

        private void SetTextBoxAnimation(TextBlock textBlock)
        {
            // A fresh transform starts the X offset at zero, so text that now fits is drawn
            // unshifted.
            textBlock.RenderTransform = new TranslateTransform();

            // Text fits when it is narrower than the area minus the icon and a 30-pixel allowance.
            if (textBlock.ActualWidth < gdArea.ActualWidth - imgNoticeIcon.ActualWidth - 30)
            {
                // Any block that fits collapses the tail.
                txtNoticeTail.Visibility = Visibility.Collapsed;
                textBlock.Margin = new Thickness(0, 0, 0, 0);
                return;
            }
            else
            {
                Storyboard storyboard = new Storyboard();
                DoubleAnimation doubleAnimation = new DoubleAnimation();

                doubleAnimation.From = _moveTextBlankWidth;
                doubleAnimation.To = -(textBlock.ActualWidth + _moveTextBlankWidth);
                // Speed is 70 pixels per second: a 650-pixel block runs from 50 to -700 in (650 +
                // 50) / 70 = 10 seconds.
                doubleAnimation.Duration = TimeSpan.FromSeconds((textBlock.ActualWidth + _moveTextBlankWidth) / 70);
                doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;

                DependencyProperty[] propertyChain = new DependencyProperty[2]
                {
                    UIElement.RenderTransformProperty,
                    TranslateTransform.XProperty
                };

                // The indexed path "(0).(1)" names the chain's entries, so the animation drives
                // the X of the block's render transform.
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(0).(1)", propertyChain));

                // Side margins reserve the blank gap around the moving text.
                textBlock.Margin = new Thickness(_moveTextBlankWidth, 0, _moveTextBlankWidth, 0);
                storyboard.Children.Add(doubleAnimation);
                storyboard.Begin((textBlock));
            }

            txtNoticeTail.Visibility = Visibility.Visible;
        }
    }
}
