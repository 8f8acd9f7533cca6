/*
 * Flags a TextBlock whose text is wider than it can show. On each render size change, the text is
 * measured with the block's own font settings, and the result is stored in a bindable bool.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QualaTix.CustomControl
{
    public class SimpleMemoTextBlock : TextBlock
    {
        /// <summary>
        /// Stays false until the first size change sets it.
        /// </summary>
        public static readonly DependencyProperty IsTextTrimmedProperty =
            DependencyProperty.Register("IsTextTrimmed", typeof(bool), typeof(SimpleMemoTextBlock),
                new PropertyMetadata((false)));

        public bool IsTextTrimmed
        {
            get { return (bool)GetValue(IsTextTrimmedProperty); }
            set { SetValue(IsTextTrimmedProperty, value); }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            var formattedText = new FormattedText(
                Text,
                Thread.CurrentThread.CurrentCulture,
                FlowDirection,
                typeface,
                FontSize,
                Foreground);
            // With ActualWidth 100, text measuring 190 is not trimmed but 210 is, since the limit
            // is twice the width. When MaxHeight is over 30 and FontSize isn't 12, the limit is
            // ActualWidth plus one, here 101.
            if (FontSize == 12.0)
                IsTextTrimmed = ActualWidth * 2 < formattedText.Width;
            else if (MaxHeight > 30.0)
                IsTextTrimmed = (ActualWidth + 1) < formattedText.Width;
            else
                IsTextTrimmed = ActualWidth * 2 < formattedText.Width;
        }
    }
}
