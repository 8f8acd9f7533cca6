/*
 * Creates the heavy per-order tile controls only for list rows near the current scroll position
 * and clears them from rows outside that range, on top of a plain ListBox. Loading the control
 * hooks container generation so that a pass runs once containers exist, and each scroll change
 * reruns the same pass. The pass works out a window of item indexes from the list width and the
 * vertical offset. It then queues creation or removal of each item's tile onto the dispatcher.
 * Fields remember the last loaded row, item count and offset so repeated passes can be skipped,
 * and a flag raised by each tile's drop-down pauses the passes while it is open.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using QualaTix.CustomControl;

namespace QualaTix.Views
{
    /// <summary>
    /// OrderListBox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderListBox : UserControl
    {
        /// <summary>
        /// Set by OrderListBoxItem_OrderActionDropDown from every created tile; while it is true,
        /// lbOrderList_ScrollChanged returns at once without touching tiles or the remembered
        /// state.
        /// </summary>
        private bool _isOrderActionComboBoxDropDownOpen = false;
        /// <summary>
        /// Rows added above and below the visible rows when the index window is built.
        /// </summary>
        private const int MORE_LOAD_ROW_COUNT = 3;
        /// <summary>
        /// Items.Count at the end of the previous pass; comparing it to the current count shows
        /// whether items were added or removed since then.
        /// </summary>
        private int _lastLoadCount = 0;
        /// <summary>
        /// Row index of the last pass that built tiles; -1 until the first such pass, which keeps
        /// the second skip check in lbOrderList_ScrollChanged from firing early.
        /// </summary>
        private int _lastLoadIndex = -1;
        /// <summary>
        /// Vertical offset recorded at the end of each pass. With the starting -1, the shrink check
        /// tests -351 &lt; ScrollableHeight &lt; -1, which a non-negative height never meets.
        /// </summary>
        private double _beforeVerticalOffset = -1;

        /// <summary>
        /// Read-only dependency property: only the private setter holding the key can assign it,
        /// and GetlbOrderListScrollViewer does so once.
        /// </summary>
        private static readonly DependencyPropertyKey OrderListBoxScrollViewerPropertyKey = DependencyProperty.RegisterReadOnly("OrderListBoxScrollViewer", typeof(ScrollViewer), typeof(OrderListBox), new PropertyMetadata());
        protected static readonly DependencyProperty OrderListBoxScrollViewerProperty = OrderListBoxScrollViewerPropertyKey.DependencyProperty;
        public ScrollViewer OrderListBoxScrollViewer
        {
            get { return (ScrollViewer)GetValue(OrderListBoxScrollViewerProperty); }
            private set { SetValue(OrderListBoxScrollViewerPropertyKey, value); }
        }
       
        // 생성자
        public OrderListBox()
        {
            InitializeComponent();
        }

        //로드 이벤트
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //리스트가 생성이 끝났을때
            lbOrderList.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;

            // The template may not be applied yet, so this lookup can fail; later callers retry
            // while the property is still null.
            GetlbOrderListScrollViewer();
        }

        /// <summary>
        /// Runs the scroll pass with null arguments once containers are generated, so tiles appear
        /// for new or refreshed items without any scrolling. With e null, both skip checks that
        /// need e are bypassed and the offset is read from the ScrollViewer.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // 컨테이너가 생성되었을때
            if (lbOrderList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                lbOrderList_ScrollChanged(null, null);
            }
        }

        /// <summary>
        /// Only Return, Up and Down are handled, and Handled stops the ListBox's own navigation.
        /// Return falls into the else branch, so it moves down just like Down.
        /// </summary>
        private void lbOrderList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ListBox pListBox;

            ListBoxItem pListBoxItem = null;
            ListBoxItem pListBoxItem_Up = null;

            if (e.Key != Key.Return && e.Key != Key.Up && e.Key != Key.Down)
                return;

            e.Handled = true;

            pListBox = sender as ListBox;

            if (e.Key == Key.Up)
            {
                //선택된 목록이 첫번째가 아니라면
                if (0 < pListBox.SelectedIndex)
                {
                    pListBox.SelectedIndex--;
                    // Brings the new item into view before its container is looked up below.
                    pListBox.ScrollIntoView(pListBox.Items[pListBox.SelectedIndex]);

                    // Collapsed items are stepped over one index at a time. Example: selection at
                    // 5 with items 4 and 3 collapsed ends on 2. The loop also stops when no
                    // container is returned, leaving SelectedIndex where it reached.
                    pListBoxItem_Up = pListBox.ItemContainerGenerator.ContainerFromIndex(pListBox.SelectedIndex) as ListBoxItem;

                    //숨겨진 목록은 건너뜀
                    while (pListBoxItem_Up != null && pListBoxItem_Up.Visibility == Visibility.Collapsed)
                    {
                        pListBoxItem_Up = pListBox.ItemContainerGenerator.ContainerFromIndex(--pListBox.SelectedIndex) as ListBoxItem;
                    }

                    if (pListBoxItem_Up != null)
                    {
                        // Sets the selection from the container's own data item so that it matches
                        // the visible entry.
                        pListBox.SelectedItem = pListBoxItem_Up.DataContext;
                    }
                }
            }
            else
            {
                //선택된 목록이 마지막이 아니면
                if (pListBox.SelectedIndex < pListBox.Items.Count - 1)
                {
                    pListBox.SelectedIndex++;
                    pListBox.ScrollIntoView(pListBox.Items[pListBox.SelectedIndex]);

                    // Mirror of the Up branch: each collapsed container pushes the index one
                    // further down until a visible or missing container is met.
                    pListBoxItem = pListBox.ItemContainerGenerator.ContainerFromIndex(pListBox.SelectedIndex) as ListBoxItem;

                    //숨겨진 목록은 건너뜀
                    while (pListBoxItem != null && pListBoxItem.Visibility == Visibility.Collapsed)
                    {
                        pListBoxItem = pListBox.ItemContainerGenerator.ContainerFromIndex(++pListBox.SelectedIndex) as ListBoxItem;
                    }

                    if (pListBoxItem != null)
                    {
                        pListBox.SelectedItem = pListBoxItem.DataContext;
                    }
                }
            }
        }

        //스크롤이 변했을때
        private void lbOrderList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //로딩데이터를 위한 Pager
            int iFirstIndex;
            int iLastIndex;
            //강제적으로 i++을 하여 i를 컨트롤함
            int i = 0;
            //로딩 여부
            bool isLoad = true;

            //드롭다운이 열려 있으면 리턴
            if (_isOrderActionComboBoxDropDownOpen)
            {
                // Returning here also leaves _lastLoadCount and _beforeVerticalOffset unchanged.
                return;
            }

            // Must run before ScrollableHeight and VerticalOffset are read below.
            GetlbOrderListScrollViewer();

            //줄바꿈이 삭제가 있어서 작아졌다면 체크메뉴 창크기는 줄어듬. 스크롤바 사라지고 viewer높이가 늘어나서 offset 값이 이상해짐. 이경우는 무시.
            if (_beforeVerticalOffset - 350 < OrderListBoxScrollViewer.ScrollableHeight
                && OrderListBoxScrollViewer.ScrollableHeight < _beforeVerticalOffset)
            {
                // The content shrank so that the scrollable height fell just below the previous
                // offset. Example: previous offset 1000 and new ScrollableHeight 800 gives 650 <
                // 800 < 1000, so no tiles are built. The count and offset are still recorded at
                // the end.
                isLoad = false;
            }

            if (isLoad)
            {
                //가로 갯수
                int iColumnCount = (int)(lbOrderList.ActualWidth / 270);
                //현재 offset row
                int iOrderRowIndex = e != null ? (int)(e.VerticalOffset / 346) : (int)(OrderListBoxScrollViewer.VerticalOffset / 346);

                // The window is built from tiles 270 wide and rows 346 tall. Example: width 1100
                // gives 4 columns, and offset 1400 gives row 4. That makes first = 4*(4-3) = 4 and
                // last = 4*(4+4+3) = 44. The checks below are strict, so items 5 to 43 get tiles.
                // At row 0, first is negative and item 0 is included.
                iFirstIndex = iColumnCount * (iOrderRowIndex - MORE_LOAD_ROW_COUNT);
                iLastIndex = iColumnCount * (iOrderRowIndex + 4 + MORE_LOAD_ROW_COUNT);

                //이미 로딩한 위치 근처에서 높이 변화가 작으면 무시
                if (0 < iOrderRowIndex
                    && _lastLoadIndex - 3 < iOrderRowIndex
                    && iOrderRowIndex < _lastLoadIndex + 3
                    && e != null
                    && -200 < e.ExtentHeightChange
                    && e.ExtentHeightChange < 200)
                {
                    // Within two rows of the last load and with the content height changing by
                    // less than 200, the pass is skipped. Row 0 is never skipped here. Because it
                    // returns, the count and offset are not updated.
                    return;
                }

                //로딩 된게 없고 스크롤도 움직이지 않았으면 넘어감.
                if (_lastLoadCount == lbOrderList.Items.Count
                    && -1 < _lastLoadIndex
                    && e != null
                    && e.VerticalChange == 0
                    && -200 < e.ExtentHeightChange
                    && e.ExtentHeightChange < 200)
                {
                    // Skipped when nothing was added or removed, the offset did not move and the
                    // content height barely changed, after at least one load.
                    return;
                }

                // Walks every item, not only the window, so tiles on rows that have left the
                // window are cleared too.
                while (i < lbOrderList.Items.Count)
                {
                    // Items whose containers are not generated return null and are passed over.
                    ListBoxItem listBoxItem = (ListBoxItem)lbOrderList.ItemContainerGenerator.ContainerFromIndex(i);

                    if(listBoxItem == null)
                    {
                        i++;
                        continue;  // null 이면 처리가 되지 않은것.
                    }
                    
                    // Forces the item's template to be laid out so the Grid below can be found.
                    listBoxItem.UpdateLayout();

                    // The first Grid in the item's visual tree is taken as the tile host; an empty
                    // Children collection means no tile has been built yet.
                    Grid gdListItem = FindDescendant<Grid>(listBoxItem);

                    if (gdListItem == null)
                    {
                        i++;
                        continue;
                    }

                    if (iFirstIndex < i && i < iLastIndex)
                    {
                        //이미 생성되어 있으면 패스
                        if (gdListItem.Children.Count <= 0)
                        {
                            //주문 버튼 부터 동적생성.
                            Task.Factory.StartNew(() => Application.Current.Dispatcher.Invoke(() =>
                            {
                                // Another queued pass may have added the tile already.
                                if (0 < gdListItem.Children.Count)
                                    return;

                                // This runs later on the UI thread, queued from a thread-pool
                                // task, so several passes may queue work for the same Grid before
                                // any of it runs.
                                OrderListBoxItem orderListBoxItem = new OrderListBoxItem(lbOrderList);
                                // An empty path binds the whole order item; the following bindings
                                // take single properties from it.
                                orderListBoxItem.SetBinding(OrderListBoxItem.OrderInfoProperty, new System.Windows.Data.Binding(""));
                                orderListBoxItem.SetBinding(OrderListBoxItem.ElapsedTimeProperty, new System.Windows.Data.Binding("ElapsedTimeString"));
                                orderListBoxItem.SetBinding(OrderListBoxItem.CallElapsedTimeProperty, new System.Windows.Data.Binding("CallElapsedTime"));
                                orderListBoxItem.SetBinding(OrderListBoxItem.ReserveRestTimeProperty, new System.Windows.Data.Binding("ReserveRestTime"));

                                //command
                                System.Windows.Data.Binding bindingIsUseCommand = new System.Windows.Data.Binding("DataContext.OrderReceiveListCommand");
                                // Looks up the nearest UserControl above the tile, so this path
                                // reads the host's DataContext rather than the order item's.
                                bindingIsUseCommand.RelativeSource = new RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(UserControl), 1);
                                orderListBoxItem.SetBinding(OrderListBoxItem.CommandProperty, bindingIsUseCommand);

                                //표시설정
                                System.Windows.Data.Binding bindingIsUseMenu = new System.Windows.Data.Binding("DataContext.IsUseMenu");
                                bindingIsUseMenu.RelativeSource = new RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(UserControl), 1);
                                orderListBoxItem.SetBinding(OrderListBoxItem.IsUseMenuProperty, bindingIsUseMenu);

                                System.Windows.Data.Binding bindingIsUseCompleteCook = new System.Windows.Data.Binding("DataContext.ShopInfo.Authorities.ManageCompleteCookUseYn");
                                bindingIsUseCompleteCook.RelativeSource = new RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(UserControl), 1);
                                orderListBoxItem.SetBinding(OrderListBoxItem.IsUseCompleteCookProperty, bindingIsUseCompleteCook);

                                System.Windows.Data.Binding bindingIsUseManageShopOrderChange = new System.Windows.Data.Binding("DataContext.ShopInfo.Authorities.ManageShopOrderChangeUseYn");
                                bindingIsUseManageShopOrderChange.RelativeSource = new RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(UserControl), 1);
                                orderListBoxItem.SetBinding(OrderListBoxItem.IsUseManageShopOrderChangeProperty, bindingIsUseManageShopOrderChange);

                                System.Windows.Data.Binding bindingIsManageAssignCallShowYn = new System.Windows.Data.Binding("DataContext.ShopInfo.Authorities.ManageAssignCallShowYn");
                                bindingIsManageAssignCallShowYn.RelativeSource = new RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(UserControl), 1);
                                orderListBoxItem.SetBinding(OrderListBoxItem.IsManageAssignCallShowYnProperty, bindingIsManageAssignCallShowYn);

                                System.Windows.Data.Binding bindingIsManageSupportFundShowYn = new System.Windows.Data.Binding("DataContext.ShopInfo.Authorities.ManageSupportFundShowYn");
                                bindingIsManageSupportFundShowYn.RelativeSource = new RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(UserControl), 1);
                                orderListBoxItem.SetBinding(OrderListBoxItem.IsManageSupportFundShowYnProperty, bindingIsManageSupportFundShowYn);

                                System.Windows.Data.Binding bindingIsManageVatSeparateDisplay = new System.Windows.Data.Binding("DataContext.ShopInfo.Authorities.ManageVatSeparateDisplayYn");
                                bindingIsManageVatSeparateDisplay.RelativeSource = new RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(UserControl), 1);
                                orderListBoxItem.SetBinding(OrderListBoxItem.IsManageVatSeparateDisplayProperty, bindingIsManageVatSeparateDisplay);

                                // Lets each tile raise the drop-down flag that pauses scroll
                                // passes.
                                orderListBoxItem.OrderActionDropDownEvent += OrderListBoxItem_OrderActionDropDown; 

                                // Once added, Children.Count is above zero, which marks this Grid
                                // as loaded for later passes.
                                gdListItem.Children.Add(orderListBoxItem);
                            }));
                        }
                    }
                    else if (0 < gdListItem.Children.Count)
                    {
                        //보이는 구간을 벗어나면 생성한 주문 버튼 삭제
                        Task.Factory.StartNew(() => Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Also queued on the dispatcher, so it runs after any creation queued
                            // earlier for the same Grid.
                            gdListItem.Children.Clear();
                        }));
                    }

                    i++;
                }

                // Updated only when tiles were actually processed; the count and offset below are
                // recorded whether or not they were.
                _lastLoadIndex = iOrderRowIndex;
            }

            _lastLoadCount = lbOrderList.Items.Count;

            if (e != null)
                _beforeVerticalOffset = e.VerticalOffset;
            else
                _beforeVerticalOffset = OrderListBoxScrollViewer.VerticalOffset;
        }

        //드롭 다운 실행 이벤트
        private void OrderListBoxItem_OrderActionDropDown(bool isDropDownOpen)
        {
            // Called by a tile with the current open state of its drop-down.
            _isOrderActionComboBoxDropDownOpen = isDropDownOpen;
        }

        /**
          * @method 명 : FindDescendant
          * @brief  : Item 아래 자식 찾기.
          * @throws : 없음.
          * @param msg : 없음.
          * @return : 없음.
          */
         public T FindDescendant<T>(DependencyObject obj) where T : DependencyObject
        {
            // The search checks obj itself, then all direct children, then descends depth-first
            // into each child in order. It returns null when nothing matches.
            if (obj is T)
                return obj as T;

            int childrenCount = VisualTreeHelper.GetChildrenCount(obj);

            T foundChild = null;

            if (childrenCount < 1)
                return foundChild;

            //바로 아래 자식 중에서 먼저 찾음
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                    return child as T;
            }

            //없으면 자손 중에서 찾음
            for (int i = 0; i < childrenCount; i++)
            {
                // A match deep in an earlier child's subtree wins over a shallower one under a
                // later child.
                foundChild = FindDescendant<T>(VisualTreeHelper.GetChild(obj, i));

                if (foundChild != null)
                    return foundChild;
            }

            return null;
        }
        
        private void ScrollUp_Click(object sender, RoutedEventArgs e)
        {
            if (GetlbOrderListScrollViewer())
            {
                // Moves 50 pixels per click. The ScrollViewer keeps the offset in range, and the
                // change raises ScrollChanged, which runs the tile pass.
                OrderListBoxScrollViewer.ScrollToVerticalOffset(OrderListBoxScrollViewer.VerticalOffset - 50);
            }
        }

        private void ScrollDown_Click(object sender, RoutedEventArgs e)
        {
            if (GetlbOrderListScrollViewer())
            {
                OrderListBoxScrollViewer.ScrollToVerticalOffset(OrderListBoxScrollViewer.VerticalOffset + 50);
            }
        }

        /// <summary>
        /// Expects the ListBox template's first visual child to be a Decorator whose Child is the
        /// ScrollViewer. The result is cached in the read-only property, and the method returns
        /// whether one is available.
        /// </summary>
        private bool GetlbOrderListScrollViewer()
        {
            if (OrderListBoxScrollViewer == null)
            {
                if (VisualTreeHelper.GetChildrenCount(lbOrderList) > 0)
                {
                    Decorator OrderListDecorator = VisualTreeHelper.GetChild(lbOrderList, 0) as Decorator;
                    OrderListBoxScrollViewer = OrderListDecorator.Child as ScrollViewer;
                }
            }

            return !(OrderListBoxScrollViewer == null);
        }

        private void lbOrderList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //값이 선택되어 있으면
            if(lbOrderList.SelectedItem != null)
            {
                // A left click on the list clears any current selection.
                lbOrderList.SelectedItem = null;
            }
        }
    }
}
