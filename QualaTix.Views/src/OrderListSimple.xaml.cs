/*
 * Shows orders in a list box whose rows hold a lightweight container, and fills each row's Grid
 * with an OrderListSimpleItem only while the row is inside or near the viewport. On every scroll
 * change it recomputes that range from measured or assumed row heights, builds items for rows
 * entering it and disposes items for rows leaving it. The UI changes are queued through a
 * background task back onto the dispatcher. A flag set by each item's order-action drop-down
 * pauses this work while a drop-down is open. The control also handles keyboard selection, a memo
 * popup placed near the pointer, and buttons that scroll the ListBox's inner ScrollViewer, which
 * is found once and cached.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;
using QualaTix.Common;
using QualaTix.CustomControl;

namespace QualaTix.Views
{
    /// <summary>
    /// OrderListSimple.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderListSimple : UserControl
    {
        /// <summary>
        /// Set by OrderListSimpleItem_OrderActionDropDown; while true, lbOrderList_ScrollChanged
        /// returns at once, so scrolling does not rebuild or clear rows and close the open combo
        /// box.
        /// </summary>
        bool _isOrderActionComboBoxDropDownOpen = false;
        /// <summary>
        /// Extra rows kept loaded on each side of the visible range; if the first visible row is
        /// 10, loading starts at row 7, and the start is clamped at 0.
        /// </summary>
        const int MORE_LOAD_ROW_COUNT = 3;
        int _lastLoadIndex = -1;
        int _beforeItemCount = 0;
        double _beforeVerticalOffset = -1;
        /// <summary>
        /// Registered read-only, so only this class can set the value, through the key in the
        /// private setter.
        /// </summary>
        private static readonly DependencyPropertyKey OrderListSimpleScrollViewerPropertyKey = DependencyProperty.RegisterReadOnly("OrderListSimpleScrollViewer", typeof(ScrollViewer), typeof(OrderListSimple), new PropertyMetadata());
        protected static readonly DependencyProperty OrderListSimpleScrollViewerProperty = OrderListSimpleScrollViewerPropertyKey.DependencyProperty;
        /// <summary>
        /// Stays null until GetlbOrderListScrollViewer finds the ScrollViewer in the ListBox's
        /// visual tree, and keeps it from then on.
        /// </summary>
        public ScrollViewer OrderListSimpleScrollViewer
        {
            get { return (ScrollViewer)GetValue(OrderListSimpleScrollViewerProperty); }
            private set { SetValue(OrderListSimpleScrollViewerPropertyKey, value); }
        }

        public OrderListSimple()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 화면이 로드되면 실행
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 스크롤바 변경 이벤트 적용
            GetlbOrderListScrollViewer();
        }

        /// <summary>
        /// 화면이 보이지 않을 시 실행
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on both showing and hiding, so the memo popup is always closed when the control
            // appears again.
            bdMemoMorePopup.Visibility = Visibility.Collapsed;
        }

        private void lbOrderList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return, Down and Up are handled here; every other key keeps the ListBox's
            // default behaviour.
            if (e.Key != Key.Return && e.Key != Key.Up && e.Key != Key.Down)
            {
                return;
            }

            // Marking these keys handled stops the ListBox from also moving the selection, which
            // would move it twice.
            e.Handled = true;
            ListBox topLv = sender as ListBox;
            // 위 아래 버튼을 눌렀을때 정상적으로 이벤트가 호출되지 않기 때문에 리스트뷰 아이템을 가져와서 처리해준다.
            ListBoxItem selectItem;

            // 키보드 방향키로 셀렉트가 변경되었을때의 이벤트
            if (e.Key != Key.Up && topLv.SelectedIndex < topLv.Items.Count - 1)
            {
                topLv.SelectedIndex += 1;
                // Scrolling first gives a virtualized row a container, so ContainerFromIndex below
                // can return it.
                topLv.ScrollIntoView(topLv.Items[topLv.SelectedIndex]);
                selectItem = topLv.ItemContainerGenerator.ContainerFromIndex(topLv.SelectedIndex) as ListBoxItem;

                // 숨겨진 항목이면 다음 항목으로 건너뛴다
                if (selectItem != null && selectItem.Visibility == Visibility.Collapsed)
                {
                    // Skips just one collapsed row; a run of collapsed rows is not skipped in a
                    // single key press.
                    selectItem = topLv.ItemContainerGenerator.ContainerFromIndex(++topLv.SelectedIndex) as ListBoxItem;
                }

                if (selectItem != null)
                {
                    // Reselects by the container's data item, so the selection ends on the row
                    // that was actually found.
                    topLv.SelectedItem = selectItem.DataContext;
                }
            }
            else if (e.Key == Key.Up && topLv.SelectedIndex > 0)
            {
                topLv.SelectedIndex -= 1;
                topLv.ScrollIntoView(topLv.Items[topLv.SelectedIndex]);
                selectItem = topLv.ItemContainerGenerator.ContainerFromIndex(topLv.SelectedIndex) as ListBoxItem;

                // 숨겨진 항목이면 이전 항목으로 건너뛴다
                if (selectItem != null && selectItem.Visibility == Visibility.Collapsed)
                {
                    // Mirror of the downward case: skips one collapsed row upward.
                    selectItem = topLv.ItemContainerGenerator.ContainerFromIndex(--topLv.SelectedIndex) as ListBoxItem;
                }

                if (selectItem != null)
                {
                    topLv.SelectedItem = selectItem.DataContext;
                }
            }
        }

        /// <summary>
        /// 스크롤바 변경 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbOrderList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // 스크롤바 이벤트시 삭제 스크롤이 밑으로 내려가면서 상품정보 영역이 넘어갈때 선택 옵션 박스가 닫혀버리는 현상 해결
            if (_isOrderActionComboBoxDropDownOpen)
            {
                return;
            }

            // Makes sure the cached ScrollViewer exists before the scroll buttons need it.
            GetlbOrderListScrollViewer();

            // Holds the top offset of each row plus one final slot for the total height; e.g.
            // heights 80, 100 and 120 give [0, 80, 180, 300].
            double[] itemHeight = new double[lbOrderList.Items.Count + 1];

            double total = 0;
            for (int i = 0; i < lbOrderList.Items.Count; i++)
            {
                // Rows with no container or no measured height yet are assumed to be 100 tall.
                double height = 100;
                ListBoxItem item = (ListBoxItem)lbOrderList.ItemContainerGenerator.ContainerFromIndex(i);
                if (item != null && item.ActualHeight > 0)
                {
                    height = item.ActualHeight;
                }
                itemHeight[i] = total;
                total += height;
            }
            itemHeight[lbOrderList.Items.Count] = total;
            int begin = 0;
            int end = lbOrderList.Items.Count - 1;
            // begin is the first row whose bottom lies below VerticalOffset, less the margin; with
            // offsets [0, 80, 180, 300] and offset 150, row 1 matches and begin is max(0, 1-3) =
            // 0.
            for (int i = 0; i < itemHeight.Length - 1; i++)
            {
                if (e.VerticalOffset < itemHeight[i + 1])
                {
                    begin = (int)Math.Max(0, i - MORE_LOAD_ROW_COUNT);
                    break;
                }
            }
            // end is the first row starting below the viewport's bottom edge, plus the margin,
            // capped at the last index; if no row starts below it, end stays at the last index.
            for (int i = begin; i < itemHeight.Length - 1; i++)
            {
                if (e.VerticalOffset + e.ViewportHeight < itemHeight[i])
                {
                    end = (int)Math.Min(lbOrderList.Items.Count - 1, i + MORE_LOAD_ROW_COUNT);
                    break;
                }
            }
            for (int j = 0; j < lbOrderList.Items.Count; j++)
            {
                ListBoxItem item = (ListBoxItem)lbOrderList.ItemContainerGenerator.ContainerFromIndex(j);
                if (item == null)
                {
                    continue;
                }
                // Takes the first Grid found in the container's visual tree as the slot that holds
                // the row's item.
                Grid gdListItem = this.FindDescendant<Grid>(item);
                if (gdListItem == null)
                {
                    continue;
                }

                // Rows outside begin..end lose their item; rows inside it get one only if their
                // Grid is empty, so loaded rows are left as they are.
                if (j < begin || j > end)
                {
                    // 보이는 영역 밖의 항목은 내용을 비운다
                    if (gdListItem.Children.Count > 0)
                    {
                        // The task only posts back to the dispatcher, so the clearing runs on the
                        // UI thread after this handler has returned.
                        Task.Factory.StartNew(() =>
                        {
                            Application.Current.Dispatcher.Invoke(delegate
                            {
                                foreach (object child in gdListItem.Children)
                                {
                                    OrderListSimpleItem orderItem = child as OrderListSimpleItem;
                                    if (orderItem != null)
                                    {
                                        // Only the first OrderListSimpleItem is unhooked and
                                        // disposed; the Grid is then cleared completely.
                                        orderItem.MemoMoreClick -= new EventHandler(OrderListSimpleItem_MemoMoreClick);
                                        orderItem.Dispose();
                                        break;
                                    }
                                }
                                gdListItem.Children.Clear();
                            });
                        });
                    }
                }
                else if (gdListItem.Children.Count == 0)
                {
                    // 보이는 영역 안의 항목은 내용을 채운다
                    Task.Factory.StartNew(() =>
                    {
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            // Checked again on the UI thread because an earlier queued scroll
                            // event may already have filled this Grid.
                            if (gdListItem.Children.Count > 0)
                            {
                                return;
                            }
                            OrderListSimpleItem o = new OrderListSimpleItem(lbOrderList);

                            // A Binding with no path binds OrderInfo to the row's whole data item.
                            o.SetBinding(OrderListSimpleItem.OrderInfoProperty, new Binding());

                            o.SetBinding(OrderListSimpleItem.ElapsedTimeProperty, new Binding() { Path = new PropertyPath("ElapsedTimeString") });
                            o.SetBinding(OrderListSimpleItem.CallElapsedTimeProperty, new Binding() { Path = new PropertyPath("CallElapsedTime") });
                            o.SetBinding(OrderListSimpleItem.PickupDelayTimeProperty, new Binding() { Path = new PropertyPath("PickupDelayTime") });
                            o.SetBinding(OrderListSimpleItem.RiderPickupDelayTimeProperty, new Binding() { Path = new PropertyPath("RiderPickupDelayTime") });
                            o.SetBinding(OrderListSimpleItem.ReserveRestTimeProperty, new Binding() { Path = new PropertyPath("ReserveRestTime") });
                            // The authority settings come from the DataContext of the nearest
                            // UserControl ancestor of the new item, not from the row's data item.
                            o.SetBinding(OrderListSimpleItem.IsUseCompleteCookProperty, new Binding() { Path = new PropertyPath("DataContext.ShopInfo.Authorities.ManageCompleteCookUseYn"), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) });
                            o.SetBinding(OrderListSimpleItem.IsManageVatSeparateDisplayProperty, new Binding() { Path = new PropertyPath("DataContext.ShopInfo.Authorities.ManageVatSeparateDisplayYn"), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) });
                            o.SetBinding(OrderListSimpleItem.IsUseManageShopOrderChangeProperty, new Binding() { Path = new PropertyPath("DataContext.ShopInfo.Authorities.ManageShopOrderChangeUseYn"), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) });
                            o.SetBinding(OrderListSimpleItem.IsManageAssignCallShowYnProperty, new Binding() { Path = new PropertyPath("DataContext.ShopInfo.Authorities.ManageAssignCallShowYn"), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) });
                            o.SetBinding(OrderListSimpleItem.IsManageSupportFundShowYnProperty, new Binding() { Path = new PropertyPath("DataContext.ShopInfo.Authorities.ManageSupportFundShowYn"), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) });

                            o.SetBinding(OrderListSimpleItem.IsUseMenuProperty, new Binding() { Path = new PropertyPath("DataContext.IsUseMenu"), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) });

                            o.SetBinding(OrderListSimpleItem.CommandProperty, new Binding() { Path = new PropertyPath("DataContext.OrderReceiveListCommand"), RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) });

                            // Both handlers link the item back to this control: one opens the memo
                            // popup, the other sets the flag that pauses scroll handling.
                            o.MemoMoreClick += new EventHandler(OrderListSimpleItem_MemoMoreClick);
                            o.OrderActionDropDownEvent += new OrderActionDropDownEventHandler(OrderListSimpleItem_OrderActionDropDown);

                            gdListItem.Children.Add(o);
                        });
                    });
                }
            }
            // Records the range start, offset and item count from this pass.
            _lastLoadIndex = begin;
            _beforeVerticalOffset = e.VerticalOffset;
            _beforeItemCount = lbOrderList.Items.Count;
        }

        /// <summary>
        /// 주문삭제 옵션 드랍다운 이벤트
        /// </summary>
        /// <param name="isDropDownOpen"></param>
        private void OrderListSimpleItem_OrderActionDropDown(bool isDropDownOpen)
        {
            // Called by an item when its order-action drop-down opens or closes.
            _isOrderActionComboBoxDropDownOpen = isDropDownOpen;
        }

        /// <summary>
        /// 메모 더보기 팝업 여는 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderListSimpleItem_MemoMoreClick(object sender, EventArgs e)
        {
            // 마우스 커서 좌표를 구한다.
            Point point = Mouse.GetPosition(this);
            // The memo text follows the ListBox's selected value, so the popup shows the memo of
            // the selected order.
            Binding b = new Binding("SelectedValue.OrderDeliveryMemo");
            b.ElementName = "lbOrderList";
            BindingOperations.SetBinding(txtMemoMore, TextBlock.TextProperty, b);
            // 메모 내용의 높이를 구하기 위해 레이아웃을 갱신한다.
            bdMemoMorePopup.UpdateLayout();

            // The popup opens below the pointer if the text plus 10 fits; otherwise it opens
            // above. E.g. height 600, pointer at 550 and text 80 tall: 50 < 90, so the top margin
            // is 550 - 80 = 470.
            if (this.ActualHeight - point.Y >= (txtMemoMore.ActualHeight + 10))
            {
                // The right margin of 50 keeps the popup off the control's right edge.
                bdMemoMorePopup.Margin = new Thickness(0, point.Y, 50, 0);
            }
            else
            {
                bdMemoMorePopup.Margin = new Thickness(0, point.Y - txtMemoMore.ActualHeight, 50, 0);
            }
            bdMemoMorePopup.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 하위 자식 개체를 찾아주는 메서드
        /// </summary>
        /// <typeparam name="T">찾을 타입</typeparam>
        /// <param name="obj">부모 객체</param>
        /// <returns></returns>
        public T FindDescendant<T>(DependencyObject obj) where T : DependencyObject
        {
            // 인자로 넘어온 객체 타입이 찾으려는 자식 객체 타입이면 변환 하여 반환하는 부분
            if (obj is T)
            {
                // The starting object itself counts as a match.
                return obj as T;
            }

            T item = null;

            // Direct children are all checked before any deeper level, and deeper levels are
            // searched depth-first in child order.
            int count = VisualTreeHelper.GetChildrenCount(obj);

            // 바로 아래 자식 중에서 먼저 찾는다.
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    return child as T;
                }
            }

            // 자식의 자식중에서 찾음
            for (int i = 0; i < count; i++)
            {
                T descendant = this.FindDescendant<T>(VisualTreeHelper.GetChild(obj, i));
                if (descendant != null)
                {
                    return descendant;
                }
            }
            // Null when nothing in the subtree is of type T.
            return item;
        }

        /// <summary>
        /// 상위로 스크롤 하던 버튼 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollUp_Click(object sender, RoutedEventArgs e)
        {
            // 값이 널이면 화면에 아이템이 아직 추가가되지 않아서 값이 널임...
            if (this.GetlbOrderListScrollViewer() == true)
            {
                // Moves 50 units up; ScrollToVerticalOffset clamps the offset, so at the top
                // nothing moves.
                this.OrderListSimpleScrollViewer.ScrollToVerticalOffset(OrderListSimpleScrollViewer.VerticalOffset - 50);
            }
        }

        /// <summary>
        /// 하단으로 스크롤 하는 버튼 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollDown_Click(object sender, RoutedEventArgs e)
        {
            // 값이 널이면 화면에 아이템이 아직 추가가되지 않아서 값이 널임...
            if (this.GetlbOrderListScrollViewer() == true)
            {
                // Moves 50 units down, clamped at the end of the content by the ScrollViewer.
                this.OrderListSimpleScrollViewer.ScrollToVerticalOffset(OrderListSimpleScrollViewer.VerticalOffset + 50);
            }
        }

        /// <summary>
        /// ListBox 하위 스크롤뷰를 강제로 뽑아주는 메서드
        /// </summary>
        /// <returns></returns>
        private bool GetlbOrderListScrollViewer()
        {
            // The lookup runs only until it succeeds once, and the result is then reused.
            if (this.OrderListSimpleScrollViewer == null)
            {
                // Before the ListBox template is applied it has no visual children, so the method
                // returns false and the callers skip scrolling.
                if (VisualTreeHelper.GetChildrenCount(this.lbOrderList) > 0)
                {
                    // Relies on the template's first visual child being a Decorator whose Child is
                    // the ScrollViewer.
                    Decorator border = VisualTreeHelper.GetChild(lbOrderList, 0) as Decorator;
                    this.OrderListSimpleScrollViewer = border.Child as ScrollViewer;
                }
            }
            
            return this.OrderListSimpleScrollViewer != null;
        }

        private void lbOrderList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Logs the newly selected value.
            Logger.Debug("lbOrderList_SelectionChanged : {0}", lbOrderList.SelectedValue);
        }
        private void lbOrderList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Preview (tunnelling) handler: any mouse press in the list closes the memo popup
            // before the row under the pointer handles the press.
            bdMemoMorePopup.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 리스트뷰 선택 해제 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbOrderList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears the selection when a left-button press reaches the list itself, as with a
            // click on empty space.
            if (lbOrderList.SelectedItem != null)
            {
                lbOrderList.SelectedItem = null;
            }
        }
    }
}
