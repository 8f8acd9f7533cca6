/*
 * Backs a screen of past orders: it loads the orders for a date range from BrideVexCore, narrows
 * them by text, payment type, route and order state into ShowOrderInfoList, and keeps totals of
 * the rows shown. It can also export those rows to an Excel file. A successful search always ends
 * in UpdateFilter, so a new fetch, the filter button and the text command all rebuild the shown
 * list and its totals in the same way. The three filter objects are read from Settings in the
 * constructor and written back in Dispose, so they carry over between sessions. Opening a row puts
 * a new OrderInfo built from it into the core's editing slot before switching to the detail view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    public class OrderReceiveHistoryMainVM : OrderListBaseVM, IReflash
    {
        /// <summary>
        /// The two bounds are passed to the history query and printed in the exported file name.
        /// </summary>
        private DateTime _SearchStartDate;
        public DateTime SearchStartDate
        {
            get
            {
                return _SearchStartDate;
            }
            set
            {
                _SearchStartDate = value;
                OnPropertyChanged();
            }
        }

        private DateTime _SearchEndDate;
        public DateTime SearchEndDate
        {
            get
            {
                return _SearchEndDate;
            }
            set
            {
                _SearchEndDate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as an empty object so that UpdateFilter can write its sums into it without a null
        /// check.
        /// </summary>
        private OrderInfo _TotalOrderSumInfo = new OrderInfo();
        /// <summary>
        /// 검색 합계
        /// </summary>
        public OrderInfo TotalOrderSumInfo
        {
            get
            {
                return _TotalOrderSumInfo;
            }
            set
            {
                _TotalOrderSumInfo = value;
                OnPropertyChanged();
            }
        }

        private ICommand _TextBoxCommand;
        /// <summary>
        /// Created on first read and reused after that, so every binding gets the same command
        /// instance, which passes its string parameter to TextBoxCommandAction.
        /// </summary>
        public ICommand TextBoxCommand
        {
            get
            {
                if (_TextBoxCommand == null)
                    _TextBoxCommand = new RelayCommand<string>((obj) => TextBoxCommandAction(obj));
                return _TextBoxCommand;
            }
        }

        public OrderReceiveHistoryMainVM()
        {
            OrderStateFilter = Settings.Default.OrderHistoryOrderStateFilter;
            PaymentTypeFilter = Settings.Default.OrderHistoryPaymentTypeFilter;
            OrderRouteFilter = Settings.Default.OrderHistoryOrderRouteFilter;

            // Settings give null when no filter has been saved yet; a new filter object is used
            // instead so that UpdateFilter can read its flags without null checks.
            if (OrderStateFilter == null)
                OrderStateFilter = new OrderStateFilter();

            if (PaymentTypeFilter == null)
                PaymentTypeFilter = new PaymentTypeFilter();

            if (OrderRouteFilter == null)
                OrderRouteFilter = new OrderRouteFilter();

            // Both bounds get the same value, one day before now, and the search runs at once, so
            // the view has rows before it is first shown.
            SearchStartDate = DateTime.Now.AddDays(-1);
            SearchEndDate = DateTime.Now.AddDays(-1);
            SearchOrderHistory();
        }

        /// <summary>
        /// When a list is already loaded, this only re-raises the notification so the view redraws
        /// without a server call; otherwise it fetches the history.
        /// </summary>
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            OrderListShowType = Settings.Default.OrderListShowType;

            if (OrderInfoList != null)
            {
                OnPropertyChanged("OrderInfoList");
            }
            else
            {
                SearchOrderHistory();
            }
        }       

        /// <summary>
        /// Base handling runs first for every command string, and the strings below are then
        /// matched exactly. The Excel branch builds its column list from the saved column layout.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "OrderReceiveHistorySearch")
            {
                SearchOrderHistory();
                return;
            }
            else if (obj == "UpdateFiler")
            {
                UpdateFilter();
                return;
            }
            else if (obj == "SaveExcel")
            {
                // The name is the fixed prefix followed by both bounds as yyMMdd digits joined by
                // a dash, so a one-day search gives the same six digits twice.
                var savePath = string.Format("{0} {1:yyMMdd}-{2:yyMMdd}", "지난 오더", SearchStartDate, SearchEndDate);

                // Keyed by the upper-cased title, so later lookups by name have to upper-case
                // their key as well.
                var selectedColumns = new Dictionary<string, SettingData>();

                // Each comma-separated entry has the form title:no:width:checked; for example,
                // OrderIdx:1:80:true gives ORDERIDX, No 1, Width 80 and IsChecked true. Every
                // entry needs all four fields, and titles must be unique, since Add rejects a
                // repeated key.
                var OrderColumnSettings = OrderListColumnSetting.Split(new char[] { ',' });
                for (int i = 0; i < OrderColumnSettings.Length; i++)
                {
                    var OrderColumnSetting = OrderColumnSettings[i].Split(new char[] { ':' });
                    var orderColumn = new SettingData();

                    orderColumn.Title = OrderColumnSetting[0].ToUpper();
                    orderColumn.No = Convert.ToInt32(OrderColumnSetting[1]);
                    orderColumn.Width = Convert.ToDouble(OrderColumnSetting[2]);
                    orderColumn.IsChecked = OrderColumnSetting[3].ToUpper() == "TRUE";
                    selectedColumns.Add(orderColumn.Title, orderColumn);
                }

                // The pickup delay column is never exported, even when it is checked on screen.
                if (selectedColumns.ContainsKey("PickupDelayTime".ToUpper()))
                    selectedColumns["PickupDelayTime".ToUpper()].IsChecked = false;

                // The order of the file columns comes from SettingData's own comparison, not from
                // the order of the setting string.
                var selectUserSelectColumns = selectedColumns.Values.ToList();
                selectUserSelectColumns.Sort();

                var columns = new List<ExcelColumnData>();

                foreach (var setting in selectUserSelectColumns)
                {
                    if (setting.IsChecked)
                    {
                        var settingData = setting;

                        // The setting is looked up again by its No. If two entries share a No, the
                        // first one in dictionary order supplies the title.
                        var obj2 = selectedColumns.FirstOrDefault(item => item.Value.No == settingData.No);
                        var columnTitle = obj2.Key.ToString();

                        // The title is matched to an OrderInfo property without regard to case. A
                        // title with no matching property is skipped, so it adds no column.
                        var TypeList = typeof(OrderInfo).GetProperties();
                        PropertyInfo Type = null;
                        for (int i = 0; i < TypeList.Length; i++)
                        {
                            if (TypeList[i].Name.ToUpper() == columnTitle.ToUpper())
                            {
                                Type = TypeList[i];
                                break;
                            }
                        }

                        // The defaults are an int column, a width of 20 and plain string cells;
                        // the branches below override them by property type.
                        var columnType = typeof(int);

                        if (Type == null)
                        {
                            continue;
                        }

                        var propertyName = Type.Name;

                        var columnWidth = 20;

                        var cellContentType = CellContentType.String;

                        // These order types are written as centered text.
                        if (Type.PropertyType == typeof(OrderRoute) ||
                            Type.PropertyType == typeof(OrderWorkType) ||
                            Type.PropertyType == typeof(OrderState) ||
                            Type.PropertyType == typeof(OrderFoodPaymentType) ||
                            Type.PropertyType == typeof(OrderLinkMethod))
                        {
                            columnType = typeof(string);
                            cellContentType = CellContentType.Center;
                        }
                        else if (Type.PropertyType == typeof(int) ||
                            Type.PropertyType == typeof(double))
                        {
                            // When VAT is not shown separately, the delivery charge column reads
                            // DeliveryChargeAddVat instead. It keeps the same header, because both
                            // names map to one label.
                            if (Type.Name.ToUpper() == "OrderDeliveryCharge".ToUpper() && !ShopInfo.Authorities.ManageVatSeparateDisplayYn)
                                propertyName = "DeliveryChargeAddVat";

                            // Distance becomes a Double cell and the listed money fields become
                            // Int cells. Any other int or double property stays a String cell with
                            // an int column type.
                            var propertyNameUpper = propertyName.ToUpper();

                            if (propertyNameUpper == "ORDERDESTINATIONCHANGEDISTANCE")
                                cellContentType = CellContentType.Double;
                            else if (propertyNameUpper == "ORDERFOODCOST" ||
                                propertyNameUpper == "DELIVERYCHARGEADDVAT" ||
                                propertyNameUpper == "ORDERDELIVERYCHARGE" ||
                                propertyNameUpper == "ORDERVAT" ||
                                propertyNameUpper == "MANAGECOSTPERCOST")
                                cellContentType = CellContentType.Int;
                        }
                        else if (Type.PropertyType == typeof(DateTime))
                        {
                            cellContentType = CellContentType.Date;
                            columnType = typeof(DateTime);
                        }
                        else
                        {
                            // All other property types are written as strings. ShowAddress is
                            // replaced by ShowAddressAll in a column twice the default width.
                            columnType = typeof(string);

                            if (propertyName.ToUpper() == "SHOWADDRESS")
                            {
                                propertyName = "ShowAddressAll";
                                columnWidth = 40;
                            }
                        }

                        // The header comes from ConvertOrderListColumnString. ShowAddressAll has
                        // no mapping there, so its header is the property name itself.
                        columns.Add(new ExcelColumnData()
                        {
                            ColumnName = ConvertOrderListColumnString(propertyName),
                            ColumnType = columnType,
                            PropretyName = propertyName,
                            ColumnWidth = columnWidth,
                            CellContentType = cellContentType
                        });
                    }
                }

                try
                {
                    // Only the filtered rows in ShowOrderInfoList are saved. When SaveExcel
                    // returns false, no alert and no error are shown.
                    if (ExcelHelper<OrderInfo>.SaveExcel(savePath, columns.ToArray(), ShowOrderInfoList))
                    {
                        BrideVexCore.Instance.AlertMessage = "엑셀 저장이\r\n완료 되었습니다.";
                        // The alert window is requested through the UI dispatcher, because window
                        // work must run on that thread.
                        Application.Current.Dispatcher.Invoke(() => { WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), true); });
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the save is logged in full, and the user sees only the
                    // resource error text.
                    Logger.Error("엑셀 저장 실패 Message : {0}", e.ToString());
                    RequestMainWindowVM.RequestShowMessageBox(this, ViewModels.Properties.Resources.ExcelSaveError, "엑셀 저장 실패");
                }
            }
        }

        private void TextBoxCommandAction(string obj)
        {
            Logger.Debug("TextBoxCommand {0} 동작을 감지했습니다.", obj);
            if (obj == "SearchOrderInfoList")
            {
                // The text filter is applied together with the payment, route and state filters,
                // to the full loaded list, and the totals follow the shown rows.
                UpdateFilter();
            }

        }


        /// <summary>
        /// A successful fetch replaces OrderInfoList and then rebuilds the shown rows and totals.
        /// </summary>
        private void SearchOrderHistory()
        {
            try
            {
                // If the call throws, the assignment does not happen, so the previous list and the
                // rows shown stay as they were.
                OrderInfoList = BrideVexCore.Instance.GetOrderHistoryList(SearchStartDate, SearchEndDate);             
                UpdateFilter();
            }
            catch (RestApiException e)
            {
                // API errors show the server's own message to the user.
                Logger.Error("지난 오더 검색 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "지난 오더 검색 오류");
            }
            catch (Exception e)
            {
                // Any other failure shows a generic system message, and the full details go only
                // to the log.
                Logger.Error("지난 오더 검색 오류 : {0}", e.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, ViewModels.Properties.Resources.SystemErrorMessage, "지난 오더 검색 오류");
            }
        }


        /// <summary>
        /// Rebuilds ShowOrderInfoList from the full OrderInfoList and then recomputes the totals
        /// from the result.
        /// </summary>
        private void UpdateFilter()
        {
            // The flags are logged as digits in groups of payment, route and state; for example,
            // card and Baemin on with only cancel checked gives 1000 100 01.
            Logger.Info("Filter Info : {0}{1}{2}{3} {4}{5}{6} {7}{8} Text : {9}"
                , PaymentTypeFilter.IsCard == true ? 1 : 0
                , PaymentTypeFilter.IsCash == true ? 1 : 0
                , PaymentTypeFilter.IsAdvance == true ? 1 : 0
                , PaymentTypeFilter.IsVariety == true ? 1 : 0
                , OrderRouteFilter.IsBaemin == true ? 1 : 0
                , OrderRouteFilter.IsYogiyo == true ? 1 : 0
                , OrderRouteFilter.IsOther == true ? 1 : 0
                , OrderStateFilter.IsComplete == true ? 1 : 0
                , OrderStateFilter.IsCancel == true ? 1 : 0
                , string.IsNullOrEmpty(FilteringText) ? "null" : FilteringText);

            // The text filter runs first, then the payment and route filter, then the state
            // filter. The Where below is deferred and is only evaluated when the collection is
            // built.
            IEnumerable<OrderInfo> TempOrderInfoList = StringFiltering(OrderInfoList);

            TempOrderInfoList = PaymentAndRouteFiltering(TempOrderInfoList);

            // A row is kept if its state falls in a checked group: three complete states under
            // IsComplete and four cancel states under IsCancel.
            TempOrderInfoList = TempOrderInfoList.Where(item =>
            {

                if (OrderStateFilter.IsComplete)
                {
                    if (item.OrderState == OrderState.Complete)
                        return true;
                    if (item.OrderState == OrderState.SelfComplete)
                        return true;
                    if (item.OrderState == OrderState.TakeoutComplete)
                        return true;
                }

                if (OrderStateFilter.IsCancel)
                {
                    if (item.OrderState == OrderState.Cancel)
                        return true;

                    if (item.OrderState == OrderState.SelfCancel)
                        return true;

                    if (item.OrderState == OrderState.TakeoutCancel)
                        return true;

                    if (item.OrderState == OrderState.OrderCancel)
                        return true;
                }

                // With both state flags off, no row passes and the list shown is empty.
                return false;
            });

            ShowOrderInfoList = new ObservableCollection<OrderInfo>(TempOrderInfoList);
            // The sums cover only the rows shown; for example, two rows with food costs of 10000
            // and 5000 give 15000.
            TotalOrderSumInfo.OrderFoodCost = ShowOrderInfoList.Sum(item => item.OrderFoodCost);
            TotalOrderSumInfo.OrderDeliveryCharge = ShowOrderInfoList.Sum(item => item.OrderDeliveryCharge);
            TotalOrderSumInfo.OrderVat = ShowOrderInfoList.Sum(item => item.OrderVat);
            // The existing object is changed in place rather than through the setter, so the
            // change is raised here by hand.
            OnPropertyChanged("TotalOrderSumInfo");
        }

        /// <summary>
        /// Base handling runs first, then this adds the history-specific reaction to row commands.
        /// </summary>
        protected override void OrderReceiveListCommandAction(OrderListCommand obj)
        {
            base.OrderReceiveListCommandAction(obj);

            if (obj == null || obj.Order == null)
                return;

            // A combo-box action whose selection is None carries no choice and is ignored.
            if (obj.IsComboBoxAction && obj.Order.SelectedOrderState == OrderState.None)
                return;

            // Puts the combo box back to None after it has been handled.
            if (obj.IsComboBoxAction)
                obj.Order.SelectedOrderState = OrderState.None;

            // The detail view edits a new OrderInfo built from the row, not the row object in the
            // list.
            if (obj.Type == OrderReceiveListCommandType.BoxDetail)
            {
                BrideVexCore.Instance.EditingOrderInfo = new OrderInfo(obj.Order);
                RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveHistoryInfoVM));
                return;
            }
        }

        /// <summary>
        /// Maps a property name, in any case, to the header used in the Excel file.
        /// </summary>
        private string ConvertOrderListColumnString(string title)
        {
            var TitleUpper = title.ToUpper();
            if (TitleUpper == null)
                return title;

            if (TitleUpper == "ORDERSTATE")
                return "상태";

            if (TitleUpper == "ORDERROUTE")
                return "주문 방식";

            if (TitleUpper == "CARDPAYMENTCOMPANYTYPE")
                return "VAN구분";

            if (TitleUpper == "ORDERIDX")
                return "오더 번호";

            if (TitleUpper == "ORDERDESTINATIONCHANGEDISTANCE")
                return "배달거리";

            if (TitleUpper == "ORDERDELIVERYCHARGE")
                return "배달료";

            if (TitleUpper == "PAYMENTAPPROVENUMBER")
                return "카드 승인 번호";

            if (TitleUpper == "RIDERTELNO")
                return "기사 연락처";

            if (TitleUpper == "ORDERDELIVERYMEMO")
                return "배달 메모";

            if (TitleUpper == "ORDERFOODPAYMENTTYPE")
                return "결제 수단";

            if (TitleUpper == "PICKUPDELAYTIME")
                return "남은 요청 시간";

            if (TitleUpper == "ORDERREGDATETIME")
                return "등록일시";

            if (TitleUpper == "ORDERDELIVERYTIME")
                return "픽업 요청 시간";

            if (TitleUpper == "PICKUPSCHEDULETIME")
                return "픽업 예정 시간";

            if (TitleUpper == "CHANGEDTIME")
                return "변경 시간";

            if (TitleUpper == "ORDERMENUCONTENT")
                return "상품명";

            if (TitleUpper == "RIDERNAME")
                return "기사 명";

            if (TitleUpper == "ORDERDESTINATIONTELNO")
                return "고객연락처";

            if (TitleUpper == "ORDERDESTINATIONJIBUNADDRESS")
                return "주소";

            if (TitleUpper == "ORDERFOODCOST")
                return "상품 금액";

            if (TitleUpper == "ORDERVAT")
                return "부가세";

            // This gives the same header as ORDERDELIVERYCHARGE, so the delivery charge column
            // keeps its label whichever property supplies it.
            if (TitleUpper == "DELIVERYCHARGEADDVAT")
                return "배달료";

            if (TitleUpper == "MANAGECOSTPERCOST")
                return "건당 관리비";

            if (TitleUpper == "EXTERNALORDERIDX")
                return "외부 주문 번호";



            // A name with no mapping is returned unchanged and becomes its own header.
            return title;
        }

        /// <summary>
        /// Refreshing means fetching again for the current date range, which also reapplies the
        /// filters.
        /// </summary>
        public void Reflash()
        {
            SearchOrderHistory();
        }

        /// <summary>
        /// The filter objects are saved back to Settings after the base cleanup, and the
        /// constructor restores them the next time.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            Settings.Default.OrderHistoryOrderStateFilter = OrderStateFilter;
            Settings.Default.OrderHistoryPaymentTypeFilter = PaymentTypeFilter;
            Settings.Default.OrderHistoryOrderRouteFilter = OrderRouteFilter;
            Settings.Default.Save();
        }
    }
}
