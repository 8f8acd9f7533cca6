using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LiveCharts.Wpf;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 배달 기능이 없는 업체에서 사용되는 배달 통계
    /// </summary>
    public class DeliveryStatisticsQuickVM : DeliveryStatisticsVM
    {
        /// <summary>
        /// This overrides the base export with only the date, fee and count columns, because this
        /// kind of shop has no delivery feature.
        /// </summary>
        protected override void SaveExcel()
        {
            // The file name uses two-digit years for the search range. For example, 1 to 31
            // January 2024 becomes "배달 통계 240101-240131".
            string filePath = string.Format("{0} {1:yyMMdd}-{2:yyMMdd}", "배달 통계", SearchStartDate, SearchEndDate);
            ExcelColumnData[] columnList = new ExcelColumnData[]
            {
                new ExcelColumnData {ColumnName="날짜",PropretyName="StatDate",ColumnType=typeof(DateTime),ColumnWidth=20,CellContentType=CellContentType.DateStyle},
                new ExcelColumnData {ColumnName="배달료",PropretyName="TotalSum",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Money},
                new ExcelColumnData {ColumnName="배달료 건수",PropretyName="TotalCount",ColumnType=typeof(int),ColumnWidth=20,CellContentType=CellContentType.Currency},
            };

            try
            {
                // TotalDeliveryStatData is passed as the summary row that goes after the detail
                // rows.
                bool isSave = ExcelHelper<DeliveryStatData>.SaveExcel(filePath, columnList, DeliveryStatisticsDataList, TotalDeliveryStatData);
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

        /// <summary>
        /// ChartGraph 그리기
        /// </summary>
        protected override void CreateChartGraph()
        {
            // Without data, the chart is left as it is and the labels are not cleared.
            if (DeliveryStatisticsDataList == null) return;

            // The existing label list is cleared and reused rather than replaced.
            if (LabelsX == null)
            {
                LabelsX = new List<string>();
            }
            else
            {
                LabelsX.Clear();
            }

            LineSeries deliverySeries = CreateLineSeries("배달료", "#5a5a5a", new LiveCharts.ChartValues<int>());
            // The rows are copied and sorted by date so the chart runs left to right in time
            // whatever order the list has. The bound collection itself is not reordered.
            foreach (var item in new List<DeliveryStatData>(DeliveryStatisticsDataList).OrderBy(item => item.StatDate).ToList())
            {
                LabelsX.Add(string.Format("{0:MM}/{0:dd}", item.StatDate));
                // The series plots TotalCount, the number of deliveries, even though the series is
                // labeled with the fee title.
                deliverySeries.Values.Add(item.TotalCount);
            }

            // The series is added only when the sum option is checked. Clearing SeriesCollection
            // is left to the caller.
            if (IsSumChecked)
            {
                SeriesCollection.Add(deliverySeries);
            }
        }


    }
}
