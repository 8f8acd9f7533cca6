using System;
using System.Windows;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 기존에 있는 매출 통계 화면에 배달 기능이 없는 업체에서만 사용되므로 이벤트를 별도로 구현함.
    /// </summary>
    public class SalesStatisticsQuickVM : SalesStatisticsVM
    {
        /// <summary>
        /// This replaces the base export with a column set limited to quick/errand, card, cash and
        /// advance payments, for shops without the delivery feature.
        /// </summary>
        protected override void SaveExcel()
        {
            // The file name uses two-digit years for the range. For example, 1 to 15 May 2024
            // becomes "매출 통계 240501-240515".
            string filePath = string.Format("{0} {1:yyMMdd}-{2:yyMMdd}", "매출 통계", SearchStartDate, SearchEndDate);
            
            // Each PropretyName must match a property name on SalesStatData. Count columns use the
            // Currency format and sum columns use the Money format.
            ExcelColumnData[] columnList = new ExcelColumnData[]
            {
                new ExcelColumnData {ColumnName="날짜",PropretyName="StatDate",ColumnType=typeof(DateTime),ColumnWidth=20,CellContentType=CellContentType.DateStyle},
                new ExcelColumnData {ColumnName="퀵/심부름 - 건 수",PropretyName="DeliveryCount",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Currency},
                new ExcelColumnData {ColumnName="퀵/심부름 - 매출 합계",PropretyName="DeliverySum",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
                new ExcelColumnData {ColumnName="카드 결제 - 건 수",PropretyName="CardCount",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Currency},
                new ExcelColumnData {ColumnName="카드 결제 - 매출 합계",PropretyName="CardSum",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
                new ExcelColumnData {ColumnName="현금 결제 - 건 수",PropretyName="CashCount",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Currency},
                new ExcelColumnData {ColumnName="현금 결제 - 매출 합계",PropretyName="CashSum",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
                new ExcelColumnData {ColumnName="선결제 결제 - 건 수",PropretyName="AdvanceCount",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Currency},
                new ExcelColumnData {ColumnName="선결제 결제 - 매출 합계",PropretyName="AdvanceSum",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
                new ExcelColumnData {ColumnName="합계 건 수",PropretyName="SumCount",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Currency},
                new ExcelColumnData {ColumnName="합계",PropretyName="Sum",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
            };
            try
            {
                // TotalSalesStatisticsData is written as the totals row. When SaveExcel returns
                // false, no message is shown.
                bool isSave = ExcelHelper<SalesStatData>.SaveExcel(filePath, columnList, SalesStatisticsDataList, TotalSalesStatisticsData);
                if (isSave)
                {
                    BrideVexCore.Instance.AlertMessage = "엑셀 저장이\r\n완료 되었습니다.";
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
}
