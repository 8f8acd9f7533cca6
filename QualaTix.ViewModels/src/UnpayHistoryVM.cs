/*
 * Loads the outstanding unpaid-amount records from the core service and shows them with a record
 * count and a summed amount. The records can also be exported to an Excel sheet.
 * AcyncInitializeData replaces UnpayDataList with a fresh result and recomputes both totals. The
 * "SaveExcel" command writes whichever list is currently loaded, so exporting before a successful
 * load passes a null or stale list to the helper. Failures on either path are logged and reported
 * through a message box instead of being rethrown.
 */
using System;
using System.Collections.ObjectModel;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class UnpayHistoryVM : BaseViewModel
    {
        /// <summary>
        /// Kept as long so that the summed amounts of many rows do not overflow. The per-row values
        /// are added one by one in AcyncInitializeData.
        /// </summary>
        private long _TotalCost = 0;
        /// <summary>
        /// 총 합계
        /// </summary>
        public long TotalCost
        {
            get { return _TotalCost; }
            set
            {
                _TotalCost = value;
                OnPropertyChanged(nameof(TotalCost));
            }
        }

        private int _TotalCount;
        /// <summary>
        /// 총 개수
        /// </summary>
        public int TotalCount
        {
            get { return _TotalCount; }
            set
            {
                _TotalCount = value;
                OnPropertyChanged(nameof(TotalCount));
            }
        }

        private ObservableCollection<UnpayHistoryData> _UnpayDataList;
        /// <summary>
        /// 미수내역
        /// </summary>
        public ObservableCollection<UnpayHistoryData> UnpayDataList
        {
            get { return _UnpayDataList; }
            set
            {
                _UnpayDataList = value;
                OnPropertyChanged(nameof(UnpayDataList));
            }
        }

        public UnpayHistoryVM()
            : base()
        { }

        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();


            try
            {
                // Replaces the whole collection instead of filling the existing one. Views bound
                // to UnpayDataList are refreshed through the property-changed notification.
                UnpayDataList = BrideVexCore.Instance.GetUnpayHistory();

                // If the service returns null, this line throws NullReferenceException, which
                // lands in the general catch block. The totals then keep their previous values.
                TotalCount = UnpayDataList.Count;
                // The total is reset before summing, so calling the initializer again does not add
                // onto the previous result. Each addition raises a change notification. For
                // example, rows of 5000 and 3000 give 5000 and then 8000.
                TotalCost = 0;
                foreach (var data in UnpayDataList)
                {
                    TotalCost += data.UnpayCashTotalCost;
                }
            }
            catch (RestApiException restApiEx)
            {
                Common.Logger.Error("미수내역 조회 오류 Code : {0}, Message : {1}", restApiEx.Code, restApiEx.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, restApiEx.Message, "미수내역 조회 오류");
            }
            catch (Exception ex)
            {
                Common.Logger.Error("미수내역 조회 오류 Message : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, ViewModels.Properties.Resources.SystemErrorMessage, "미수내역 조회 오류");
            }
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);


            if (obj == "SaveExcel")
            {

                // The sheet name is the fixed label followed by the current date as two-digit
                // year, month and day.
                string SheetName = string.Format("{0} {1:yyMMdd}", "미수 내역", DateTime.Now);


                #region [  엑셀 파일 생성 ]
                // Each entry binds one spreadsheet column to an UnpayHistoryData property looked
                // up by the name in PropretyName. Array order is column order, and the
                // CellContentType entries control date and currency formatting.
                var ColumnDatas = new ExcelColumnData[]
                {
                    new ExcelColumnData{ ColumnName = "미수금 생성일시", PropretyName = "UnpayCashRegDatetime", ColumnType = typeof(DateTime) , ColumnWidth= 20 , CellContentType = CellContentType.DateTime },
                    new ExcelColumnData{ ColumnName = "회수자 idx", PropretyName = "UnpayCashCollectIdx", ColumnType = typeof(string) , ColumnWidth=20 },
                    new ExcelColumnData{ ColumnName = "회수자 이름", PropretyName = "UnpayCashCollectName", ColumnType = typeof(string) , ColumnWidth = 20 },
                    new ExcelColumnData{ ColumnName = "총 이동 금액", PropretyName = "UnpayCashTotalCost", ColumnType = typeof(int) , ColumnWidth = 20 , CellContentType = CellContentType.Currency },
                    new ExcelColumnData{ ColumnName = "금액 세금계산서 유무", PropretyName = "UnpayCashCostTaxYnString", ColumnType = typeof(string) , ColumnWidth = 20},
                    new ExcelColumnData{ ColumnName = "캐시 이동 유형", PropretyName = "CashMoveType", ColumnType = typeof(string) , ColumnWidth = 20},
                    new ExcelColumnData{ ColumnName = "캐시 이동 유형명", PropretyName = "CashMoveTypeName", ColumnType = typeof(string) , ColumnWidth = 20 },
                    new ExcelColumnData{ ColumnName = "메모", PropretyName = "UnpayCashMemo", ColumnType = typeof(string) , ColumnWidth = 20 }
                };
                #endregion


                try
                {

                    // A false result is not treated as an error, so nothing is shown to the user
                    // in that case.
                    var isSaved = ExcelHelper<UnpayHistoryData>.SaveExcel(SheetName, ColumnDatas, UnpayDataList);
                    if (isSaved)
                    {
                        // The alert window reads its text from this shared core property, so it
                        // must be set before the window is requested.
                        BrideVexCore.Instance.AlertMessage = "엑셀 저장이\r\n완료 되었습니다.";
                        // Opening the window is marshalled onto the UI thread through the
                        // application dispatcher, because this command may run elsewhere.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), isDialog: true);
                        });
                    }



                }
                catch (Exception ex)
                {
                    Common.Logger.Error("엑셀 저장 실패 Message : {0}", ex.ToString());
                    RequestMainWindowVM.RequestShowMessageBox(this, ViewModels.Properties.Resources.ExcelSaveError, "엑셀 저장 실패");
                }
            }
        }
    }
}
