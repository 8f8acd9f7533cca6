/*
 * Loads issued VAT invoice records for the selected date and exports them to an Excel file. The
 * constructor sets the date to now and loads at once. The "CalendarSearch" button reloads for
 * whatever date is selected at that moment. "SaveExcel" writes the currently held IssueVatDataList
 * through a fixed column map. Load and save failures are logged and shown in a message box instead
 * of being thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.KtCallManager.Transport;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class IssueVatHistoryVM : BaseViewModel
    {
        private DateTime _SelectedDateTime;
        private ObservableCollection<IssueVatData> _IssueVatDataList;

        /// <summary>
        /// The setter raises the change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public DateTime SelectedDateTime
        {
            get
            {
                return this._SelectedDateTime;
            }
            set
            {
                this._SelectedDateTime = value;
                base.OnPropertyChanged("SelectedDateTime");
            }
        }
        public ObservableCollection<IssueVatData> IssueVatDataList
        {
            get { return _IssueVatDataList; }
            set
            {
                _IssueVatDataList = value;
                OnPropertyChanged("IssueVatDataList");
            }
        }

        public IssueVatHistoryVM()
        {
            // This must run before GetIssueVatData, because the load reads SelectedDateTime.
            SelectedDateTime = DateTime.Now;

            GetIssueVatData();
        }
        /// <summary>
        /// The base handler runs first. Keys other than the two handled here do nothing.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            switch (obj)
            {
                case "CalendarSearch":
                    GetIssueVatData();
                    break;
                case "SaveExcel":
                    // The name is the prefix, a space, then the year and month of SelectedDateTime
                    // as six digits in yyyyMM form. So every date within one month gives the same
                    // file name.
                    string fileName = string.Format("{0} {1:yyyyMM}", "세금계산서", this.SelectedDateTime);

                    // Each entry ties a header text to an IssueVatData property by its name
                    // string. The first four are string columns; the money columns are int and use
                    // Number cell content.
                    ExcelColumnData[] columns = new ExcelColumnData[]
                    {
                new ExcelColumnData{ColumnName="공급받는자 상호", PropretyName="IssueInvoicerUserCorporationName", ColumnType = typeof(string), ColumnWidth=20},
                new ExcelColumnData{ColumnName="공급받는자 성명", PropretyName="IssueInvoicerUserPresidentName", ColumnType = typeof(string), ColumnWidth=20},
                new ExcelColumnData{ColumnName="공급받는자 등록번호", PropretyName="IssueInvoicerBizNo", ColumnType = typeof(string), ColumnWidth=20},
                new ExcelColumnData{ColumnName="주소", PropretyName="IssueInvoicerUserBizAddress", ColumnType = typeof(string), ColumnWidth=30},
                new ExcelColumnData{ColumnName="공급가액", PropretyName="TotalCashSupplyCost", ColumnType = typeof(int), ColumnWidth=20, CellContentType = CellContentType.Number },
                new ExcelColumnData{ColumnName="세액", PropretyName="TotalCashVatCost", ColumnType = typeof(int), ColumnWidth=20, CellContentType = CellContentType.Number },
                new ExcelColumnData{ColumnName="배달료", PropretyName="OrderDeliveryChargeSupplyCost", ColumnType = typeof(int), ColumnWidth=20, CellContentType = CellContentType.Number },
                new ExcelColumnData{ColumnName="건당관리비", PropretyName="ManageCostPerCallSupplyCost", ColumnType = typeof(int), ColumnWidth=20, CellContentType = CellContentType.Number },
                new ExcelColumnData{ColumnName="월관리비", PropretyName="ManageCostMonthlySupplyCost", ColumnType = typeof(int), ColumnWidth=20, CellContentType = CellContentType.Number },
                new ExcelColumnData{ColumnName="조정금액", PropretyName="ChargeAdjustSupplyCost", ColumnType = typeof(int), ColumnWidth=20, CellContentType = CellContentType.Number }
                    };

                    try
                    {
                        // The completion alert is shown only when SaveExcel returns true. A false
                        // result shows nothing, and only an exception reaches the error message
                        // box.
                        if (ExcelHelper<IssueVatData>.SaveExcel(fileName, columns, IssueVatDataList, null))
                        {
                            BrideVexCore.Instance.AlertMessage = $"엑셀 저장이\r\n완료 되었습니다.";
                            // Dispatcher.Invoke runs the window request on the UI thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), true);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("엑셀 저장 실패 Message : {0}", ex.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, Properties.Resources.ExcelSaveError, "엑셀 저장 실패");
                    }
                    break;
                default:
                    break;
            }
        }
        private void GetIssueVatData()
        {
            try
            {
                // The whole collection is replaced, which raises the IssueVatDataList
                // notification. If the call throws, no assignment happens and the previous list
                // stays bound.
                IssueVatDataList = BrideVexCore.Instance.GetIssueVatData(SelectedDateTime);
            }
            catch (RestApiException ex)
            {
                // RestApiException is caught before the general handler so that its code is logged
                // and its own message is shown to the user. Any other exception shows the generic
                // system error resource instead.
                Logger.Error("세금 계산서 내역 조회 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "세금 계산서 내역 조회 오류");
            }
            catch (Exception ex)
            {
                Logger.Error("세금 계산서 내역 조회 오류 Message : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Properties.Resources.SystemErrorMessage, "세금 계산서 내역 조회 오류");
            }
        }
    }
}
