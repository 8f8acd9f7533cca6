using System;
using System.Collections.ObjectModel;
using System.Windows;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 카드 결제 내역 뷰 모델
    /// </summary>
    public class CardDepositHistoryVM : BaseViewModel
    {
        private DateTime _SelectedDateTime;

        /// <summary>
        /// 선택된 날짜 시간
        /// </summary>
        public DateTime SelectedDateTime
        {
            get { return _SelectedDateTime; }
            set { _SelectedDateTime = value; OnPropertyChanged(nameof(SelectedDateTime)); }
        }

        private ObservableCollection<CardDepositHistoryData> _CardDepositHistoryDataList;

        /// <summary>
        /// 카드 결제 내역 데이터 리스트
        /// </summary>
        public ObservableCollection<CardDepositHistoryData> CardDepositHistoryDataList
        {
            get { return _CardDepositHistoryDataList; }
            set { _CardDepositHistoryDataList = value; OnPropertyChanged(nameof(CardDepositHistoryDataList)); }
        }

        /// <summary>
        /// The screen opens on the current month, and the history is loaded immediately on
        /// construction.
        /// </summary>
        public CardDepositHistoryVM()
        {
            SelectedDateTime = DateTime.Now;

            GetCardDepositHistoryData();
        }

        /// <summary>
        /// View에서 버튼 클릭 시 기능 추가, RelayCommand 대체 Method
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            // Only "CalendarSearch" and "SaveExcel" are handled here. Other button keys go only to
            // the base handler.
            if (obj == "CalendarSearch")
            {
                GetCardDepositHistoryData();
            }
            else if (obj == "SaveExcel")
            {
                // The file name is the title plus the year and month of the selected date. For
                // example, March 2024 becomes "카드결제내역 202403".
                string filePath = string.Format("{0} {1:yyyyMM}", "카드결제내역", SelectedDateTime);
                // Each PropretyName must match a property name on CardDepositHistoryData exactly.
                // The column order here is the column order in the sheet.
                ExcelColumnData[] columnList = new ExcelColumnData[]
                {
                    new ExcelColumnData {ColumnName="결제 일시",PropretyName="ApproveDatetime",ColumnType=typeof(DateTime),ColumnWidth=20,CellContentType=CellContentType.DateTime24Style},
                    new ExcelColumnData {ColumnName="결제 취소 일시",PropretyName="CancelDatetime",ColumnType=typeof(DateTime),ColumnWidth=20,CellContentType=CellContentType.DateTime24Style},
                    new ExcelColumnData {ColumnName="결제 금액",PropretyName="TotalCost",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
                    new ExcelColumnData {ColumnName="수수료",PropretyName="CommissionCost",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
                    new ExcelColumnData {ColumnName="충전 금액",PropretyName="SupplyCost",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
                    new ExcelColumnData {ColumnName="카드사 명",PropretyName="AccountBankName",ColumnType=typeof(string),ColumnWidth=20},
                    new ExcelColumnData {ColumnName="상태",PropretyName="LocalDepositCancelStatus",ColumnType=typeof(string),ColumnWidth=20},
                    new ExcelColumnData {ColumnName="할부기간",PropretyName="LocalRequestInstallmentPeriod",ColumnType=typeof(string),ColumnWidth=20},
                    new ExcelColumnData {ColumnName="승인번호",PropretyName="ApproveNumber",ColumnType=typeof(string),ColumnWidth=20},
                };

                try
                {
                    // No total row is passed, so the sheet has detail rows only. When SaveExcel
                    // returns false, no alert or error is shown.
                    bool isSave = ExcelHelper<CardDepositHistoryData>.SaveExcel(filePath, columnList, CardDepositHistoryDataList, null);
                    if (isSave)
                    {
                        BrideVexCore.Instance.AlertMessage = "엑셀 저장이\r\n완료 되었습니다.";
                        // The alert window is opened through the UI dispatcher, so this works even
                        // when the action runs off the UI thread.
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), true);
                        }));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("엑셀 저장 실패 Message : {0}", ex.ToString());
                    RequestMainWindowVM.RequestShowMessageBox(this, Resources.ExcelSaveError, "엑셀 저장 실패");
                }
            }
        }

        /// <summary>
        /// On failure the list keeps its previous value and an error box is shown instead.
        /// </summary>
        private void GetCardDepositHistoryData()
        {
            try
            {
                CardDepositHistoryDataList = BrideVexCore.Instance.GetCardDepositHistoryData(SelectedDateTime);
            }
            catch (RestApiException ex)
            {
                Logger.Error("카드 결제 내역 조회 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "카드 결제 내역 조회 오류");
            }
            catch (Exception ex)
            {
                Logger.Error("카드 결제 내역 조회 오류 Message : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "카드 결제 내역 조회 오류");
            }
        }
    }
}
