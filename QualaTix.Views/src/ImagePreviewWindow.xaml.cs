/*
 * Code-behind for an image preview window; the constructor limits the window so it can never grow
 * past the size of the primary screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualaTix.Views
{
    /// <summary>
    /// ImagePreviewWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ImagePreviewWindow : Window
    {
        public ImagePreviewWindow()
        {
            this.InitializeComponent();

            // Subtracting 50 leaves a margin on each axis: a 1080-pixel-high primary screen gives
            // a MaxHeight of 1030, so even a large image keeps the window smaller than the
            // display.
            this.MaxHeight = SystemParameters.PrimaryScreenHeight - 50;
            this.MaxWidth = SystemParameters.PrimaryScreenWidth - 50;
        }

        private void imgMain_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void imgMain_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void imgMain_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void imgMain_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }
    }
}
