/*
 * Code-behind for a WPF user control around the order-list DataGrid. It restores and saves each
 * column's order, width, visibility and pinning through a comma-separated string in application
 * settings, and hides some columns based on two bool dependency properties and the control's Tag.
 * The Loaded handler sets a flag, caches the grid's inner ScrollViewer and applies the saved
 * layout. After that, each visibility change of the grid either reapplies the layout (becoming
 * visible) or saves the current one (becoming hidden). Handlers for the mouse, keys and scroll
 * buttons move the selection or scroll position, and some run commands bound to hidden buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QualaTix.Common;
using QualaTix.Views.Properties;
using static QualaTix.Views.OrderListColumnSetting;

namespace QualaTix.Views
{
    /// <summary>
    /// OrderListDetail.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderListDetail : UserControl
    {
        /// <summary>
        /// When false, ShouldShowColumn hides the OrderVat column whatever the saved setting says;
        /// defaults to false.
        /// </summary>
        public bool IsManageVatSeparateDisplay
        {
            get => (bool)GetValue(IsManageVatSeparateDisplayProperty);
            set => SetValue(IsManageVatSeparateDisplayProperty, value);
        }

        public static readonly DependencyProperty IsManageVatSeparateDisplayProperty =
            DependencyProperty.Register("IsManageVatSeparateDisplay", typeof(bool),
            typeof(OrderListDetail), new PropertyMetadata(false));

        /// <summary>
        /// Chooses which of two column groups ShouldShowColumn hides; defaults to false.
        /// </summary>
        public bool IsManageQuickUse
        {
            get => (bool)GetValue(IsManageQuickUseProperty);
            set => SetValue(IsManageQuickUseProperty, value);
        }

        public static readonly DependencyProperty IsManageQuickUseProperty =
            DependencyProperty.Register("IsManageQuickUse", typeof(bool),
            typeof(OrderListDetail), new PropertyMetadata(false));

        /// <summary>
        /// Registered read-only, so only this class can set the value, through the private setter
        /// below; others can only read it.
        /// </summary>
        private static readonly DependencyPropertyKey OrderListDetailScrollViewerPropertyKey =
            DependencyProperty.RegisterReadOnly("OrderListDetailScrollViewer", typeof(ScrollViewer), typeof(OrderListDetail), new PropertyMetadata());

        protected static readonly DependencyProperty OrderListDetailScrollViewerProperty = OrderListDetailScrollViewerPropertyKey.DependencyProperty;

        /// <summary>
        /// Stays null until GetdgOrderListDetailScrollViewer finds the grid's ScrollViewer in its
        /// visual tree, and is cached after that.
        /// </summary>
        public ScrollViewer OrderListDetailScrollViewer
        {
            get => (ScrollViewer)GetValue(OrderListDetailScrollViewerProperty);
            private set => SetValue(OrderListDetailScrollViewerPropertyKey, value);
        }

        public OrderListDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only in UserControl_Loaded; until then, visibility changes neither apply nor save
        /// the column layout.
        /// </summary>
        private bool _isLoaded;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _isLoaded = true;
            // The result is ignored here; each scroll button retries the lookup if the template
            // was not ready yet.
            GetdgOrderListDetailScrollViewer();
            // Passing true takes the apply branch, unless the saved string is empty, in which case
            // the grid's current layout is saved instead.
            SettingOrderListDetailColumn(true);
        }

        private void dgOrderListDetail_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible reapplies the saved layout; becoming hidden saves the layout the
            // user left.
            if (_isLoaded && e.OldValue != e.NewValue)
                SettingOrderListDetailColumn((bool)e.NewValue);
        }

        /// <summary>
        /// Applies the saved layout when isVisible is true and a setting string exists; otherwise
        /// saves the grid's layout. Either way the resulting string is shown in
        /// txtOrderListColumnSetting.
        /// </summary>
        private void SettingOrderListDetailColumn(bool isVisible)
        {
            if (isVisible && !string.IsNullOrEmpty(Settings.Default.OrderListColumnSetting))
            {
                #region 컬럼 설정의 FrozenColumnCount 적용

                // Counts pinned entries that match a grid column; the total becomes
                // FrozenColumnCount, which freezes that many leftmost columns rather than the
                // specific pinned ones.
                var pinColumnCount = 0;
                var columnSettingList = ConvertListToString(Settings.Default.OrderListColumnSetting);
                foreach (var columnSetting in columnSettingList)
                {
                    // A saved entry matches a column whose header text equals the Title enum name;
                    // entries with no matching column are ignored.
                    var dataGridColumn = dgOrderListDetail.Columns.FirstOrDefault(item => (item.Header != null) && (item.Header.ToString() == columnSetting.Title.ToString()));
                    if (dataGridColumn != null)
                    {
                        dataGridColumn.DisplayIndex = columnSetting.No;
                        dataGridColumn.Width = columnSetting.Width;
                        // The rule check overrides the saved IsChecked, so a column excluded by
                        // ShouldShowColumn stays collapsed even if it was checked.
                        if (!ShouldShowColumn(columnSetting))
                            dataGridColumn.Visibility = Visibility.Collapsed;
                        else
                            dataGridColumn.Visibility = columnSetting.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        if (columnSetting.IsPin)
                            pinColumnCount++;
                    }
                }

                // Second pass over every enum value: a value with no saved entry is treated as
                // checked, so its column is shown unless ShouldShowColumn excludes it.
                foreach (OrderListColumn orderListColumn in Enum.GetValues(typeof(OrderListColumn)))
                {
                    // The number column is skipped here and placed explicitly below.
                    if (orderListColumn == OrderListColumn.순번)
                        continue;
                    var columnSetting = columnSettingList.Find(item => item.Title == orderListColumn);
                    if (columnSetting == null)
                        columnSetting = new OrderListColumnSetting { Title = orderListColumn, IsChecked = true };
                    var dataGridColumn = dgOrderListDetail.Columns.FirstOrDefault(item => (item.Header != null) && (item.Header.ToString() == orderListColumn.ToString()));
                    if (dataGridColumn != null)
                        dataGridColumn.Visibility = ShouldShowColumn(columnSetting) && columnSetting.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                }

                // Forcing DisplayIndex 0 moves the number column first, and the other columns
                // shift right to make room.
                var noDataGridColumn = dgOrderListDetail.Columns.FirstOrDefault(item => item.Header?.ToString() == "순번");
                if (!(noDataGridColumn is null))
                    noDataGridColumn.DisplayIndex = 0;
                dgOrderListDetail.FrozenColumnCount = pinColumnCount;

                #endregion 컬럼 설정의 FrozenColumnCount 적용
            }
            else
            {
                #region 보여지는 컬럼 설정 저장

                var columnSettingList = new List<OrderListColumnSetting>();
                foreach (var dataGridColumn in dgOrderListDetail.Columns)
                {
                    // Only columns whose Header is an OrderListColumn value are saved; any other
                    // column is skipped.
                    if (!(dataGridColumn.Header is OrderListColumn header))
                        continue;
                    var columnSetting = new OrderListColumnSetting();
                    // ActualWidth stores the rendered width, so user resizing is kept.
                    columnSetting.Width = dataGridColumn.ActualWidth;
                    columnSetting.Title = header;
                    columnSetting.No = dataGridColumn.DisplayIndex;
                    columnSetting.IsChecked = dataGridColumn.Visibility == Visibility.Visible;
                    // A rule-hidden column is always collapsed, so its visibility does not show
                    // the user's choice. The previously saved IsChecked is kept instead. For
                    // example, a checked OrderVat column collapsed because
                    // IsManageVatSeparateDisplay is false is still saved as True, and reappears
                    // once the flag becomes true.
                    if (!ShouldShowColumn(columnSetting))
                    {
                        var existColumnSetting = ConvertListToString(Settings.Default.OrderListColumnSetting).FirstOrDefault(item => item.Title == columnSetting.Title);
                        if (existColumnSetting != null)
                            columnSetting.IsChecked = existColumnSetting.IsChecked;
                    }
                    columnSettingList.Add(columnSetting);
                }

                // Sorting by display index makes each entry's list position follow on-screen
                // order, which the pin flag below relies on.
                columnSettingList = columnSettingList.OrderBy(item => item.No).ToList();

                var stringBuilder = new System.Text.StringBuilder();
                // IsPin is true for entries whose position in the sorted list is below
                // FrozenColumnCount. For example, with FrozenColumnCount 2, the entries at
                // positions 0 and 1 are saved as pinned.
                foreach (var columnSetting in columnSettingList)
                {
                    // Each entry is Title:No:Width:IsChecked:IsPin, for example
                    // "OrderVat:3:80:True:False", joined by commas.
                    stringBuilder.Append(
                        $"{columnSetting.Title}:{columnSetting.No}:{columnSetting.Width}:{columnSetting.IsChecked}:{columnSettingList.IndexOf(columnSetting) < dgOrderListDetail.FrozenColumnCount},");
                }

                // Drops the trailing comma left by the loop, then persists the string with Save.
                Settings.Default.OrderListColumnSetting = stringBuilder.Remove(stringBuilder.Length - 1, 1).ToString();
                Settings.Default.Save();

                #endregion 보여지는 컬럼 설정 저장
            }

            txtOrderListColumnSetting.Text = Settings.Default.OrderListColumnSetting;
        }

        /// <summary>
        /// Returns false when a column must stay hidden. OrderVat is hidden when VAT separate
        /// display is off. Modify is hidden when Tag is "OrderReceiveHistoryMain". The rest depends
        /// on IsManageQuickUse: true hides 구분, 공통코드 and 직납코드; false hides QUICK, 제품코드, 상태, 접수시분초
        /// and 접수정렬순번.
        /// </summary>
        private bool ShouldShowColumn(OrderListColumnSetting columnSetting)
        {
            if (IsManageVatSeparateDisplay == false && columnSetting.Title == OrderListColumn.OrderVat) return false;
            if (this.Tag?.ToString() == "OrderReceiveHistoryMain" && columnSetting.Title == OrderListColumn.Modify) return false;

            switch (columnSetting.Title)
            {
                // The when guards make each case match only for the stated flag value; any other
                // combination falls through to default and shows the column.
                case OrderListColumn.구분 when IsManageQuickUse == true:
                case OrderListColumn.공통코드 when IsManageQuickUse == true:
                case OrderListColumn.직납코드 when IsManageQuickUse == true:
                    return false;

                case OrderListColumn.QUICK when IsManageQuickUse == false:
                case OrderListColumn.제품코드 when IsManageQuickUse == false:
                case OrderListColumn.상태 when IsManageQuickUse == false:
                case OrderListColumn.접수시분초 when IsManageQuickUse == false:
                case OrderListColumn.접수정렬순번 when IsManageQuickUse == false:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Hit-tests at the pointer and walks up the visual parents until it reaches a
        /// DataGridCell. It then selects that cell's data item and runs btnCommandDummy's command
        /// with its parameter. A click outside any cell selects and runs nothing, but the event is
        /// still marked handled.
        /// </summary>
        private void dgOrderListDetail_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            var dependencyObject = VisualTreeHelper.GetParent(VisualTreeHelper.HitTest((Visual)sender, e.GetPosition((IInputElement)sender))
                .VisualHit);
            while (dependencyObject != null)
            {
                if (dependencyObject is DataGridCell cell)
                {
                    dgOrderListDetail.SelectedValue = cell.DataContext;
                    btnCommandDummy.Command.Execute(btnCommandDummy.CommandParameter);
                    return;
                }

                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
        }

        /// <summary>
        /// Takes over Return, Up and Down; Return follows the Down path. Rows whose container is
        /// collapsed are skipped. For example, with row 4 selected and row 5 collapsed, Down moves
        /// the selection to 6. The CurrentCell is put on the first column of the row reached.
        /// </summary>
        private void dgOrderListDetail_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Up || e.Key == Key.Down)
            {
                e.Handled = true;
                var dataGrid = sender as DataGrid;
                if (e.Key == Key.Up)
                {
                    // With the first row selected or nothing selected (index -1), Up does nothing.
                    if (0 >= dataGrid.SelectedIndex) return;
                    dataGrid.SelectedIndex = dataGrid.SelectedIndex - 1;
                    // Scrolling first lets the row container be generated, so ContainerFromIndex
                    // can return it rather than null.
                    dataGrid.ScrollIntoView(dataGrid.Items[dataGrid.SelectedIndex]);
                    var previousRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex) as DataGridRow;
                    while (previousRow != null && previousRow.Visibility == Visibility.Collapsed)
                    {
                        dataGrid.SelectedIndex = dataGrid.SelectedIndex - 1;
                        previousRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex) as DataGridRow;
                    }

                    // If no container exists for the reached index, the loop stops and selection
                    // is left at that index without setting CurrentCell.
                    if (previousRow == null) return;
                    dataGrid.SelectedItem = previousRow.DataContext;
                    dataGrid.CurrentCell = new DataGridCellInfo(previousRow.DataContext, dataGrid.Columns[0]);
                }
                else
                {
                    // With the last row selected, Down or Return does nothing.
                    if (dataGrid.SelectedIndex >= dataGrid.Items.Count - 1) return;
                    dataGrid.SelectedIndex = dataGrid.SelectedIndex + 1;
                    dataGrid.ScrollIntoView(dataGrid.Items[dataGrid.SelectedIndex]);
                    var nextRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex) as DataGridRow;
                    while (nextRow != null && nextRow.Visibility == Visibility.Collapsed)
                    {
                        dataGrid.SelectedIndex = dataGrid.SelectedIndex + 1;
                        nextRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex) as DataGridRow;
                    }

                    if (nextRow == null) return;
                    dataGrid.SelectedItem = nextRow.DataContext;
                    dataGrid.CurrentCell = new DataGridCellInfo(nextRow.DataContext, dataGrid.Columns[0]);
                }

                return;
            }

            // Ctrl+C runs the copy command bound to btnOrderListContentCopyDummy instead of the
            // grid's default copy.
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                btnOrderListContentCopyDummy.Command.Execute(btnOrderListContentCopyDummy.CommandParameter);
        }

        /// <summary>
        /// The vertical buttons move the offset by 1 in the ScrollViewer's own units; the
        /// horizontal buttons move it by 50.
        /// </summary>
        private void ScrollUp_Click(object sender, RoutedEventArgs e)
        {
            if (!GetdgOrderListDetailScrollViewer()) return;
            OrderListDetailScrollViewer.ScrollToVerticalOffset(OrderListDetailScrollViewer.VerticalOffset - 1);
        }

        private void ScrollDown_Click(object sender, RoutedEventArgs e)
        {
            if (!GetdgOrderListDetailScrollViewer()) return;
            OrderListDetailScrollViewer.ScrollToVerticalOffset(OrderListDetailScrollViewer.VerticalOffset + 1);
        }

        private void ScrollLeft_Click(object sender, RoutedEventArgs e)
        {
            if (!GetdgOrderListDetailScrollViewer()) return;
            OrderListDetailScrollViewer.ScrollToHorizontalOffset(OrderListDetailScrollViewer.HorizontalOffset - 50);
        }

        private void ScrollRight_Click(object sender, RoutedEventArgs e)
        {
            if (!GetdgOrderListDetailScrollViewer()) return;
            OrderListDetailScrollViewer.ScrollToHorizontalOffset(OrderListDetailScrollViewer.HorizontalOffset + 50);
        }

        /// <summary>
        /// Expects the grid's first visual child to be a Decorator whose Child is the ScrollViewer.
        /// Returns false while the grid has no visual children yet.
        /// </summary>
        private bool GetdgOrderListDetailScrollViewer()
        {
            if (OrderListDetailScrollViewer == null)
            {
                if (0 < VisualTreeHelper.GetChildrenCount(dgOrderListDetail))
                {
                    Decorator decorator = VisualTreeHelper.GetChild(dgOrderListDetail, 0) as Decorator;
                    OrderListDetailScrollViewer = decorator.Child as ScrollViewer;
                }
            }

            return OrderListDetailScrollViewer != null;
        }

        /// <summary>
        /// Numbers row headers from the row index. In descending mode, 10 items give row 0 the
        /// header 10 and row 9 the header 1. Otherwise row 0 gets "1". The descending branch
        /// assigns an int and the ascending branch a string.
        /// </summary>
        private void dgOrderListDetail_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (Settings.Default.IsOrderListNumberDescending)
                e.Row.Header = dgOrderListDetail.Items.Count - e.Row.GetIndex();//설정_순번 내림차순
            else
                e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        }

        /// <summary>
        /// Clears any selection on a left mouse press that reaches this handler.
        /// </summary>
        private void dgOrderListDetail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (dgOrderListDetail.SelectedItem != null)
                dgOrderListDetail.SelectedItem = null;
        }
    }
}
