using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// MainSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainSetting : UserControl
    {
        private List<OrderListColumnSetting> ColumnSettings;

        public MainSetting()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting either button raises its Checked handler, which saves the same value back.
            rbOrderListNumberAscending.IsChecked = !Properties.Settings.Default.IsOrderListNumberDescending;
            rbOrderListNumberDescending.IsChecked = Properties.Settings.Default.IsOrderListNumberDescending;

            if (Properties.Settings.Default.IsUseWidget)
            {
                rbIsUseWidget.IsChecked = true;
            }
            else
            {
                rbIsNotUseWidget.IsChecked = true;
            }

            sliderFont.Value = Convert.ToDouble(Properties.Settings.Default.OrderListContentFontSize);
            // The handler is attached only after the stored size is applied, so loading does not
            // trigger a save.
            sliderFont.ValueChanged += sliderFont_ValueChanged;
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            /* true값이 넘어온 경우에만 ColumnSetting 불러와서 설정하기 */
            if (e.OldValue == e.NewValue) return;

            // Columns are loaded each time the screen becomes visible and saved each time it is
            // hidden.
            if ((bool)e.NewValue)
            {
                /* OrderListColumnSetting에서 고정
                 * 기능으로 인해, 저장된 Data가
                 * 없는 경우 쿼리가 발생하므로... */
                if (!string.IsNullOrEmpty(Properties.Settings.Default.OrderListColumnSetting))
                {
                    // Detach and dispose the old items before replacing them. Otherwise a stale
                    // item could still fire IsPinChanged into this screen.
                    if (ColumnSettings != null)
                    {
                        foreach (var item in ColumnSettings)
                        {
                            item.IsPinChanged -= OrderListColumnSetting_IsPinChanged;
                            item.Dispose();
                        }
                    }

                    List<OrderListColumnSetting> columnSettings = OrderListColumnSetting.ConvertListToString(Properties.Settings.Default.OrderListColumnSetting);
                    foreach (var item in columnSettings)
                    {
                        item.IsPinChanged += OrderListColumnSetting_IsPinChanged;
                    }
                    ColumnSettings = columnSettings;
                    lbOrderListDetail.ItemsSource = columnSettings;
                }
            }
            else
            {
                // With no columns the builder stays empty, and Remove(-1, 1) would throw. Nothing
                // is saved in that case.
                if (ColumnSettings == null || ColumnSettings.Count == 0) return;

                StringBuilder stringBuilder = new StringBuilder();
                foreach (OrderListColumnSetting item in ColumnSettings)
                {
                    // Each column is saved as Title:position:Width:IsChecked:IsPin, with entries
                    // joined by commas. For example, "A:0:120:True:False,B:1:80:False:True". The
                    // position is the item's index in ColumnSettings, so the saved order follows
                    // the list as reordered on this screen.
                    stringBuilder.Append(string.Format("{0}:{1}:{2}:{3}:{4},", item.Title, ColumnSettings.IndexOf(item), item.Width, item.IsChecked, item.IsPin));
                }
                // This drops the trailing comma from the last entry. The builder is never empty
                // here because the early return above guarantees at least one column.
                Properties.Settings.Default.OrderListColumnSetting = stringBuilder.Remove(stringBuilder.Length - 1, 1).ToString();
                Properties.Settings.Default.Save();
            }
        }

        private void OrderListColumnSetting_IsPinChanged(object sender, EventArgs e)
        {
            Console.WriteLine(sender.ToString());
            OrderListColumnSetting columnSetting = sender as OrderListColumnSetting;            
            /* 이벤트 끊어주기 */
            columnSetting.IsPinChanged -= OrderListColumnSetting_IsPinChanged;
            int newIndex = 0;

            // The count already includes this item's new pin state, so a sixth pin is undone and
            // the limit stays at five.
            if (5 < ColumnSettings.Count(item => item.IsPin))
            {
                columnSetting.IsPin = false;
                columnSetting.IsPinChanged += OrderListColumnSetting_IsPinChanged;

                /* 알림창 노출*/
                AlertWindow alertWindow = new AlertWindow("최대 고정 항목은 5개 입니다.");
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.GetType() == typeof(MainWindow))
                    {
                        alertWindow.Owner = window;
                        break;
                    }
                }
                alertWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                alertWindow.ShowDialog();
                return;
            }

            /* 고정 or 고정 취소로 인한 Item 이동 */
            if (columnSetting.IsPin)
            {
                // The item is still in the list, so the last pinned slot is count - 1. For
                // example, with 3 pinned including this one, it goes to index 2.
                newIndex = ColumnSettings.Count(item => item.IsPin) - 1;
            }
            else
            {
                // This item is no longer counted, and it is removed before the insert. For
                // example, with 2 pinned left, it lands at index 2, the first unpinned slot.
                newIndex = ColumnSettings.Count(item => item.IsPin);
            }
            // MoveColumnSetting removes the item at SelectedIndex, so the selection must point at
            // this item first.
            lbOrderListDetail.SelectedIndex = ColumnSettings.IndexOf(columnSetting);

            MoveColumnSetting(columnSetting, newIndex);

            columnSetting.IsPinChanged += OrderListColumnSetting_IsPinChanged;
        }

        private void btnOrderColumnUpEnd_Click(object sender, RoutedEventArgs e)
        {
            /* 선택 된 Item이 없는 경우 */
            if (lbOrderListDetail.SelectedItem == null) return;

            /* 이미 첫 번째인 경우 */
            if (lbOrderListDetail.SelectedIndex < 1) return;

            /* Item객체 가져오기 */
            OrderListColumnSetting columnSetting = lbOrderListDetail.SelectedItem as OrderListColumnSetting;
            /* 이동 할 Index */
            int newIndex = 0;

            /* 고정 칼럼 카운트 */
            int fixedColumnCnt = ColumnSettings.Count(item => item.IsPin);

            /* 고정되지 않은 Item은 고정 칼럼 다음으로 이동 */
            if (!columnSetting.IsPin && fixedColumnCnt <= lbOrderListDetail.SelectedIndex)
            {
                // A pinned item goes to index 0. An unpinned item stops right after the pinned
                // block.
                newIndex = fixedColumnCnt;
            }

            /* Item 이동 */
            MoveColumnSetting(columnSetting, newIndex);
        }

        private void btnOrderColumnUp_Click(object sender, RoutedEventArgs e)
        {
            /* 선택 된 Item이 없는 경우 */
            if (lbOrderListDetail.SelectedItem == null) return;

            /* 이미 첫 번째인 경우 */
            if (lbOrderListDetail.SelectedIndex < 1) return;

            /* Item객체 가져오기 */
            OrderListColumnSetting columnSetting = lbOrderListDetail.SelectedItem as OrderListColumnSetting;
            /* 이동 할 Index */
            int newIndex = lbOrderListDetail.SelectedIndex - 1;

            /* 고정 칼럼 카운트 */
            int fixedColumnCnt = ColumnSettings.Count(item => item.IsPin);

            /* 고정되지 않은 Item은 고정 칼럼 위로 올라가지 않음 */
            if (!columnSetting.IsPin && newIndex < fixedColumnCnt) { newIndex = fixedColumnCnt; }

            // Item 이동
            MoveColumnSetting(columnSetting, newIndex);
        }

        private void btnOrderColumnDown_Click(object sender, RoutedEventArgs e)
        {
            /* 선택 된 Item이 없는 경우 */
            if (lbOrderListDetail.SelectedItem == null) return;

            /* 선택 된 Index가 마지막 번째인 경우 */
            if (lbOrderListDetail.Items.Count <= lbOrderListDetail.SelectedIndex + 1) return;

            /* Item객체 가져오기 */
            OrderListColumnSetting columnSetting = lbOrderListDetail.SelectedItem as OrderListColumnSetting;

            /* 이동 할 index */
            int newIndex = lbOrderListDetail.SelectedIndex + 1;

            /* 고정 칼럼 카운트 */
            int fixedColumnCnt = ColumnSettings.Count(item => item.IsPin);

            /* 고정 된 Item은 고정 칼럼 밖으로 내려가지 않음 */
            if (columnSetting.IsPin && newIndex >= fixedColumnCnt) { newIndex = fixedColumnCnt - 1; }

            /* Item 이동 */
            this.MoveColumnSetting(columnSetting, newIndex);
        }

        private void MoveColumnSetting(OrderListColumnSetting columnSetting, int newIndex)
        {
            /* 변경 전 Index에 있는 Item을 리스트에서 삭제 */
            ColumnSettings.RemoveAt(lbOrderListDetail.SelectedIndex);

            while (true)
            {
                /* 새로운 Index에 Item 추가 */
                ColumnSettings.Insert(newIndex, columnSetting);

                /* ListBox 초기화 */
                lbOrderListDetail.ItemsSource = null;

                /* ListBox snapback */
                lbOrderListDetail.ItemsSource = ColumnSettings;
                break;
            }

            /* 선택 된 아이템 표시 */
            lbOrderListDetail.SelectedIndex = newIndex;
        }

        private void btnOrderColumnDownEnd_Click(object sender, RoutedEventArgs e)
        {
            /* 선택 된 Item이 없는 경우 */
            if (lbOrderListDetail.SelectedItem == null) return;

            /* 선택 된 Index가 마지막 번째인 경우 */
            if (lbOrderListDetail.Items.Count <= lbOrderListDetail.SelectedIndex + 1) return;

            /* Item객체 가져오기 */
            OrderListColumnSetting columnSetting = lbOrderListDetail.SelectedItem as OrderListColumnSetting;
            /* 이동 할 Index */            
            int newIndex = lbOrderListDetail.Items.Count - 1;
            /* 고정 칼럼 카운트 */
            int fixedColumnCnt = ColumnSettings.Count(item => item.IsPin);

            /* 고정 된 Item은 고정 칼럼의 마지막으로 이동 */
            if (columnSetting.IsPin && fixedColumnCnt < newIndex) { newIndex = fixedColumnCnt - 1; }

            /* 변경 전 Index에 있는 Item을 리스트에서 삭제 */
            ColumnSettings.RemoveAt(lbOrderListDetail.SelectedIndex);
            /* 새로운 Index값에 Item 추가 */
            ColumnSettings.Insert(newIndex, columnSetting);
            /* ListBox 초기화 */
            lbOrderListDetail.ItemsSource = null;
            /* ListBox snapback */
            lbOrderListDetail.ItemsSource = ColumnSettings;
            /* 선택 된 아이템 표시 */
            lbOrderListDetail.SelectedIndex = newIndex;
        }

        /// <summary>
        /// 오더 리스트 숫자 정렬
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbOrderListNumberAscending_Checked(object sender, RoutedEventArgs e)
        {
            // Both sort buttons use this handler, so the stored value always comes from the
            // descending button.
            Properties.Settings.Default.IsOrderListNumberDescending = rbOrderListNumberDescending.IsChecked.Value;
            Properties.Settings.Default.Save();
        }

        private void rbIsNotUseWidget_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsUseWidget = false;
            Properties.Settings.Default.Save();
        }

        private void rbIsUseWidget_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsUseWidget = true;
            Properties.Settings.Default.Save();
        }

        // 폰트 사이즈 변경
        private void sliderFont_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            double myvalue = e.NewValue;
            // The slider snaps to whole ticks between 10 and 30, so the text of the value parses
            // as an int.
            Properties.Settings.Default.OrderListContentFontSize = int.Parse(myvalue.ToString());
            Properties.Settings.Default.Save();
        }
    }
}
