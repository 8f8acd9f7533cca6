/*
 * A WPF tab item for one order. Its IsChecked and OrderInfo dependency properties are pushed into
 * the inner radio button rbOrderInfo, as its checked state and its label. Clicking the radio
 * button or the remove button raises an event carrying the OrderInfo the item holds at that
 * moment.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QualaTix.Models;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// OrderReceiveListTabControlItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderReceiveListTabControlItem : UserControl
    {
        /// <summary>
        /// Changes flow only one way: setting IsChecked updates the radio button, but clicking the
        /// radio button does not write back to this property here.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(OrderReceiveListTabControlItem), new PropertyMetadata(false, OnIsCheckedChanged));
        /// <summary>
        /// WPF does not run the change callback for the default value, so the label is only set
        /// once OrderInfo is assigned.
        /// </summary>
        public static readonly DependencyProperty OrderInfoProperty = DependencyProperty.Register("OrderInfo", typeof(OrderInfo), typeof(OrderReceiveListTabControlItem), new FrameworkPropertyMetadata(new OrderInfo(), OrderInfoPropertyChanged));

        public event OrderInfoEventHandler OnOrderInfoClickEvent;
        public event OrderInfoEventHandler OnRemoveButtonClickEvent;

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public OrderInfo OrderInfo
        {
            get { return (OrderInfo)GetValue(OrderInfoProperty); }
            set { SetValue(OrderInfoProperty, value); }
        }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrderReceiveListTabControlItem item = d as OrderReceiveListTabControlItem;
            item.rbOrderInfo.IsChecked = (bool)e.NewValue;
        }

        private static void OrderInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrderReceiveListTabControlItem item = d as OrderReceiveListTabControlItem;
            // The D2 format pads No to at least two digits: 3 gives "오더03", 12 gives "오더12" and
            // 123 gives "오더123".
            item.rbOrderInfo.Content = string.Format("오더{0:D2}", (e.NewValue as OrderInfo).No);
        }

        public OrderReceiveListTabControlItem()
        {
            InitializeComponent();
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // Handlers receive whatever OrderInfo holds when the click happens, so reassigning the
            // property changes what later clicks report.
            OnRemoveButtonClickEvent?.Invoke(this, new OrderInfoEventArgs(OrderInfo));
        }

        private void rbOrderInfo_Click(object sender, RoutedEventArgs e)
        {
            OnOrderInfoClickEvent?.Invoke(this, new OrderInfoEventArgs(OrderInfo));
        }
    }
}
