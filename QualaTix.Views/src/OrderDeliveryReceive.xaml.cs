/*
 * Code-behind for a user control that forwards mouse-wheel input to its main scroll viewer and
 * moves a text box's caret to the end on focus.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace QualaTix.Views
{
    public partial class OrderDeliveryReceive : UserControl
    {
        public OrderDeliveryReceive()
        {
            InitializeComponent();
        }

        void OrderMenuInfoList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Subtracting Delta maps a downward wheel notch (Delta -120) to an offset 120 units
            // further down.
            svMainScrollViewer.ScrollToVerticalOffset(svMainScrollViewer.VerticalOffset - e.Delta);
        }

        void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var Receipt = (TextBox)sender;
            // Caret at the end lets typing append to the existing text.
            Receipt.CaretIndex = Receipt.Text.Length;
        }
    }
}
