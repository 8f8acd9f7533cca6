/*
 * A WPF user control that shows one OrderReceiveListTabControlItem per order in the bound
 * OrderList inside the panel spOrderInfoList, and keeps one of them checked as SelectedOrderInfo.
 * Replacing OrderList or changing its contents rebuilds every item and restores the selection by
 * order number. If that number is gone, the order with the lowest number is selected instead. Item
 * clicks, remove clicks and the add button are passed on to the bound commands. OrderInfoEventArgs
 * carries the order for the item events.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QualaTix.Models;

namespace QualaTix.CustomControl
{
    // 주문리스트
    public partial class OrderReceiveListTabControl : UserControl
    {
        /// <summary>
        /// Binds two-way by default, so a selection made inside the control is pushed back to the
        /// binding source without setting Mode on the binding.
        /// </summary>
        public static readonly DependencyProperty SelectedOrderInfoProperty
            = DependencyProperty.Register(
                   "SelectedOrderInfo",
                   typeof(OrderInfo),
                   typeof(OrderReceiveListTabControl),
                   new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public OrderInfo SelectedOrderInfo
        {
            get
            {
                return (OrderInfo)GetValue(SelectedOrderInfoProperty);
            }
            set
            {
                SetValue(SelectedOrderInfoProperty, value);
            }
        }

        /// <summary>
        /// The default value is one collection created at registration and shared by every instance
        /// that never sets OrderList. WPF does not call OrderListChanged for a default value, so
        /// that collection gets no CollectionChanged handler.
        /// </summary>
        public static readonly DependencyProperty OrderListPorperty
            = DependencyProperty.Register(
                   "OrderList",
                   typeof(ObservableCollection<OrderInfo>),
                   typeof(OrderReceiveListTabControl),
                   new PropertyMetadata(new ObservableCollection<OrderInfo>(), OrderListChanged));
        public ObservableCollection<OrderInfo> OrderList
        {
            get
            {
                return (ObservableCollection<OrderInfo>)GetValue(OrderListPorperty);
            }
            set
            {
                SetValue(OrderListPorperty, value);
            }
        }

        /// <summary>
        /// Receives the clicked OrderInfo as the command parameter.
        /// </summary>
        public static readonly DependencyProperty OrderInfoClickCommandProperty
            = DependencyProperty.Register(
                   "OrderInfoClickCommand",
                   typeof(ICommand),
                   typeof(OrderReceiveListTabControl));

        public ICommand OrderInfoClickCommand
        {
            get
            {
                return (ICommand)GetValue(OrderInfoClickCommandProperty);
            }
            set
            {
                SetValue(OrderInfoClickCommandProperty, value);
            }
        }

        public static readonly DependencyProperty AddOrderInfoCommandProperty
            = DependencyProperty.Register(
                   "AddOrderInfoCommand",
                   typeof(ICommand),
                   typeof(OrderReceiveListTabControl));

        public ICommand AddOrderInfoCommand
        {
            get
            {
                return (ICommand)GetValue(AddOrderInfoCommandProperty);
            }
            set
            {
                SetValue(AddOrderInfoCommandProperty, value);
            }
        }

        public static readonly DependencyProperty RemoveOrderInfoCommandProperty
            = DependencyProperty.Register(
                   "RemoveOrderInfoCommand",
                   typeof(ICommand),
                   typeof(OrderReceiveListTabControl));

        public ICommand RemoveOrderInfoCommand
        {
            get
            {
                return (ICommand)GetValue(RemoveOrderInfoCommandProperty);
            }
            set
            {
                SetValue(RemoveOrderInfoCommandProperty, value);
            }
        }

        /// <summary>
        /// Rebuilds at once, passing nulls because the rebuild ignores sender and args. It then
        /// moves the CollectionChanged subscription from the old collection to the new one, so
        /// later adds and removes rebuild the items too.
        /// </summary>
        private static void OrderListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrderReceiveListTabControl owner = d as OrderReceiveListTabControl;
            owner.OrderInfoList_CollectionChanged(null, null);
            if (e.OldValue != null)
            {
                ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= owner.OrderInfoList_CollectionChanged;
            }
            if (e.NewValue != null)
            {
                ((ObservableCollection<OrderInfo>)e.NewValue).CollectionChanged += owner.OrderInfoList_CollectionChanged;
            }
        }

        /// <summary>
        /// Rebuilds every item from OrderList. With no selection, the target number is 1. Example:
        /// orders 3, 5 and 7 with order 5 selected check item 5. If order 4 was selected, no item
        /// matches, so order 3 is checked and becomes SelectedOrderInfo. An empty list clears the
        /// panel and leaves SelectedOrderInfo as it was.
        /// </summary>
        private void OrderInfoList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (OrderList != null)
            {
                bool isFind = false;
                int selectedOrderNo = SelectedOrderInfo != null ? SelectedOrderInfo.No : 1;
                int newOrderNo = -1;

                // The old items are discarded along with their event handlers, so each item's
                // check state comes only from this pass.
                spOrderInfoList.Children.Clear();
                foreach (OrderInfo item in OrderList)
                {
                    OrderReceiveListTabControlItem newItem = new OrderReceiveListTabControlItem();
                    newItem.Margin = new Thickness(0, 0, 5, 0);
                    newItem.OnOrderInfoClickEvent += Item_OnOrderInfoClickEvent;
                    newItem.OnRemoveButtonClickEvent += Item_OnRemoveButtonClickEvent;
                    newItem.OrderInfo = item;

                    if (selectedOrderNo == item.No)
                    {
                        newItem.IsChecked = true;
                        isFind = true;
                        // Taken only when nothing was selected and an order numbered 1 exists. A
                        // selection that is already set is kept as the same object.
                        if (SelectedOrderInfo == null)
                        {
                            SelectedOrderInfo = item;
                        }
                    }

                    spOrderInfoList.Children.Add(newItem);

                    // Tracks the smallest order number seen. -1 marks that no order has been seen
                    // yet.
                    if (newOrderNo < 0 || item.No < newOrderNo)
                    {
                        newOrderNo = item.No;
                    }
                }

                // Fallback when the selected number is missing: check the item with the smallest
                // number. With duplicate numbers, every match is checked and the last one becomes
                // SelectedOrderInfo.
                if (!isFind)
                {
                    foreach (var item in spOrderInfoList.Children)
                    {
                        if (item is OrderReceiveListTabControlItem)
                        {
                            if (((OrderReceiveListTabControlItem)item).OrderInfo.No == newOrderNo)
                            {
                                ((OrderReceiveListTabControlItem)item).IsChecked = true;
                                SelectedOrderInfo = ((OrderReceiveListTabControlItem)item).OrderInfo;
                            }
                        }
                    }
                }
            }
        }

        public OrderReceiveListTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Updates SelectedOrderInfo, which also reaches the binding source, before the optional
        /// command runs with the same order.
        /// </summary>
        private void Item_OnOrderInfoClickEvent(object sender, OrderInfoEventArgs e)
        {
            SelectedOrderInfo = e.OrderInfo;
            if (OrderInfoClickCommand != null)
            {
                OrderInfoClickCommand.Execute(e.OrderInfo);
            }
        }

        /// <summary>
        /// The control does not remove anything itself. An item disappears only if the command
        /// changes OrderList and the collection raises CollectionChanged.
        /// </summary>
        private void Item_OnRemoveButtonClickEvent(object sender, OrderInfoEventArgs e)
        {
            if (RemoveOrderInfoCommand != null)
            {
                RemoveOrderInfoCommand.Execute(e.OrderInfo);
            }
        }

        /// <summary>
        /// The add command gets a null parameter. Any new order shows up through the OrderList
        /// change handling.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (AddOrderInfoCommand != null)
            {
                AddOrderInfoCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// Event data for item click and remove events, holding the order of the item that raised the
    /// event. The order is set once in the constructor.
    /// </summary>
    public class OrderInfoEventArgs : EventArgs
    {
        public OrderInfo OrderInfo { get; private set; }

        public OrderInfoEventArgs(OrderInfo orderInfo)
        {
            OrderInfo = orderInfo;
        }
    }
}
