/*
 * Loads delivery statistics for a date range from BrideVexCore.Instance.GetDeliveryStat, shows
 * them as table rows plus a summed total row, and can export them to Excel or draw them as
 * LiveCharts line series. Every reload replaces DeliveryStatisticsDataList and rebuilds
 * TotalDeliveryStatData. CreateChartGraph reads that list, so in chart mode each reload is
 * followed by a redraw. The four series check boxes redraw as soon as they change. The saved
 * IsStatisticsIso setting is passed to every load, so the "IsIso" and "IsTax" buttons change what
 * later searches return.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using LiveCharts;
using Microsoft.CSharp.RuntimeBinder;
using System.Windows;
using LiveCharts.Wpf;
using Newtonsoft.Json.Linq;
using ExcelHelper = QualaTix.Core.ExcelHelper<QualaTix.Models.DeliveryStatData>;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// View model for the delivery statistics screen; the view drives it through button command
    /// strings in ButtonAction and the bound properties below.
    /// </summary>
    public class DeliveryStatisticsVM : BaseViewModel
    {
        private bool _IsToWeek = true;
        private bool _IsToMonth;
        private bool _IsTo3Month;

        /// <summary>
        /// False shows the table and true shows the chart; ButtonAction uses it to decide which
        /// buttons act and whether a reload also redraws.
        /// </summary>
        private bool _IsChartMode;

        /// <summary>
        /// The four series flags start true, so the first chart shows all four lines.
        /// </summary>
        private bool _IsSumChecked = true;
        private bool _IsBaeminChecked = true;
        private bool _IsYogiyoChecked = true;
        private bool _IsOtherChecked = true;

        private DateTime _SearchStartDate;

        private DateTime _SearchEndDate;

        /// <summary>
        /// Row whose int properties hold the sums over every loaded row; GetDeliveryStat fills it
        /// and SaveExcel passes it to the export.
        /// </summary>
        private DeliveryStatData _TotalDeliveryStatData;

        private ObservableCollection<DeliveryStatData> _DeliveryStatisticsDataList;

        /// <summary>
        /// Starts as an empty collection; CreateChartGraph clears and refills this same instance
        /// rather than replacing it.
        /// </summary>
        private LiveCharts.SeriesCollection _SeriesCollection = new LiveCharts.SeriesCollection();

        private List<string> _LabelsX;

        public bool IsToWeek
        {
            get => _IsToWeek;
            set
            {
                _IsToWeek = value;

                OnPropertyChanged(nameof(IsToWeek));
            }
        }

        public bool IsToMonth
        {
            get => _IsToMonth;
            set
            {
                _IsToMonth = value;

                OnPropertyChanged(nameof(IsToMonth));
            }
        }

        public bool IsTo3Month
        {
            get => _IsTo3Month;
            set
            {
                _IsTo3Month = value;

                OnPropertyChanged(nameof(IsTo3Month));
            }
        }

        public bool IsChartMode
        {
            get => _IsChartMode;
            set
            {
                _IsChartMode = value;

                OnPropertyChanged(nameof(IsChartMode));
            }
        }

        public bool IsSumChecked
        {
            get => _IsSumChecked;
            set
            {
                _IsSumChecked = value;

                OnPropertyChanged(nameof(IsSumChecked));

                // Redraws at once so the chart matches the check box; this does nothing if no rows
                // have been loaded yet, because CreateChartGraph returns early on a null list.
                CreateChartGraph();
            }
        }

        public bool IsBaeminChecked
        {
            get => _IsBaeminChecked;
            set
            {
                _IsBaeminChecked = value;

                OnPropertyChanged(nameof(IsBaeminChecked));

                CreateChartGraph();
            }
        }

        public bool IsYogiyoChecked
        {
            get => _IsYogiyoChecked;
            set
            {
                _IsYogiyoChecked = value;

                OnPropertyChanged(nameof(IsYogiyoChecked));

                CreateChartGraph();
            }
        }

        public bool IsOtherChecked
        {
            get => _IsOtherChecked;
            set
            {
                _IsOtherChecked = value;

                OnPropertyChanged(nameof(IsOtherChecked));

                CreateChartGraph();
            }
        }

        public DateTime SearchStartDate
        {
            get => _SearchStartDate;
            set
            {
                _SearchStartDate = value;

                OnPropertyChanged(nameof(SearchStartDate));
            }
        }

        public DateTime SearchEndDate
        {
            get => _SearchEndDate;
            set
            {
                _SearchEndDate = value;

                OnPropertyChanged(nameof(SearchEndDate));
            }
        }
        
        public DeliveryStatData TotalDeliveryStatData
        {
            get => _TotalDeliveryStatData;
            set
            {
                _TotalDeliveryStatData = value;
                OnPropertyChanged(nameof(TotalDeliveryStatData));
            }
        }

        public ObservableCollection<DeliveryStatData> DeliveryStatisticsDataList
        {
            get => _DeliveryStatisticsDataList;
            set
            {
                _DeliveryStatisticsDataList = value;
                OnPropertyChanged("DeliveryStatisticsDataList");
            }
        }

        public LiveCharts.SeriesCollection SeriesCollection
        {
            get => _SeriesCollection;
            set
            {
                _SeriesCollection = value;
                OnPropertyChanged(nameof(SeriesCollection));
            }
        }

        public List<string> LabelsX
        {
            get => _LabelsX;
            set
            {
                _LabelsX = value;
                OnPropertyChanged(nameof(LabelsX));
            }
        }

        /// <summary>
        /// Formats chart Y values as the number followed by the count suffix, e.g. 12 becomes
        /// "12건".
        /// </summary>
        public Func<double, string> YFormatter { get; set; }

        public DeliveryStatisticsVM()
        {
            // The default range is seven calendar days including today: with AddDays(-6), today
            // and the six days before it. This matches the "ToWeek" button.
            SearchStartDate = DateTime.Now.AddDays(-6);
            SearchEndDate = DateTime.Now;

            YFormatter = delegate(double value) { return string.Format("{0}건", value); };
        }

        /// <summary>
        /// Loads the default range once the view model is initialised; no chart is built here,
        /// because the screen starts in table mode.
        /// </summary>
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            GetDeliveryStat();
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            // Which buttons act depends on the mode: "SaveExcel" and "Chart" are handled only in
            // table mode and "Cell" only in chart mode. "IsIso" sets and "IsTax" clears the saved
            // setting IsStatisticsIso, and both modes then load the rows again under it.
            if (obj == "IsIso" || obj == "IsTax")
            {
                Properties.Settings.Default.IsStatisticsIso = obj == "IsIso";
                Properties.Settings.Default.Save();
            }

            if (IsChartMode == false)
            {
                if (obj == "ToWeek")
                {
                    // ToWeek, ToMonth and To3Month subtract one day fewer than the span, so the
                    // ranges cover 7, 30 and 90 days counted inclusively up to now.
                    SearchStartDate = DateTime.Now.AddDays(-6);
                    SearchEndDate = DateTime.Now;
                    GetDeliveryStat();
                }
                else if (obj == "ToMonth")
                {
                    SearchStartDate = DateTime.Now.AddDays(-29);
                    SearchEndDate = DateTime.Now;
                    GetDeliveryStat();
                }
                else if (obj == "To3Month")
                {
                    SearchStartDate = DateTime.Now.AddDays(-89);
                    SearchEndDate = DateTime.Now; 
                    GetDeliveryStat();
                }
                else if(obj == "SaveExcel")
                {
                    SaveExcel();
                }
                else if(obj == "CalendarSearch" || obj == "IsIso" || obj == "IsTax")
                {
                    GetDeliveryStat();
                }

                // This is a separate check rather than part of the chain above. It switches to the
                // chart and draws it from the rows already loaded, since table-mode reloads do not
                // redraw.
                if (obj == "Chart")                    
                {                   
                    IsChartMode = true;
                    CreateChartGraph();
                }
            }
            else
            {
                if(obj == "ToWeek")
                {
                    SearchStartDate = DateTime.Now.AddDays(-6);
                    SearchEndDate = DateTime.Now;
                    // In chart mode the rows are reloaded first and the chart redrawn after,
                    // because CreateChartGraph reads the list that GetDeliveryStat has just
                    // replaced.
                    GetDeliveryStat();
                    CreateChartGraph();                  
                }
                else if(obj == "ToMonth")
                {                    
                    SearchStartDate = DateTime.Now.AddDays(-29);
                    SearchEndDate = DateTime.Now;
                    GetDeliveryStat();
                    CreateChartGraph();
                }
                else if(obj == "To3Month")
                {
                    SearchStartDate = DateTime.Now.AddDays(-89);
                    SearchEndDate = DateTime.Now;
                    GetDeliveryStat();
                    CreateChartGraph();
                }
                else if(obj == "CalendarSearch")
                {
                    GetDeliveryStat();
                    CreateChartGraph();

                }
                else if (obj == "IsIso")
                {
                    GetDeliveryStat();
                    CreateChartGraph();
                }
                else if (obj == "IsTax")
                {
                    GetDeliveryStat();
                    CreateChartGraph();
                }

                if(obj == "Cell")
                {
                    // Only switches back to the table; the series and labels are left as they are
                    // until the next redraw.
                    IsChartMode = false;
                }                
            }
        }

        /// <summary>
        /// Exports the loaded rows and the total row to one sheet. Success is shown as an alert
        /// window, and an exception is logged and shown as a message box. When the helper returns
        /// false, nothing is shown.
        /// </summary>
        protected virtual void SaveExcel()
        {
            // The sheet name is the fixed title followed by both dates in yyMMdd form, six digits
            // each, joined by a hyphen.
            string sheetName = string.Format("{0} {1:yyMMdd}-{2:yyMMdd}", "배달 통계", SearchStartDate, SearchEndDate);
            ExcelColumnData[] excelColumnDatas =
                    {
                        new ExcelColumnData
                        {
                            // Each PropretyName names the DeliveryStatData property read for that
                            // column. The date is written as a string, the Sum columns as numbers
                            // and the Count columns as integers.
                            ColumnName = "날짜",
                            PropretyName="StatDate",
                            ColumnType = typeof(DateTime),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.String
                        },
                        new ExcelColumnData
                        {
                            ColumnName = "배달의 민족",
                            PropretyName="BaeminSum",
                            ColumnType = typeof(int),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.Number
                        },
                        new ExcelColumnData
                        {
                            ColumnName = "배달의 민족 건수",
                            PropretyName="BaeminCount",
                            ColumnType = typeof(int),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.Int
                        },
                        new ExcelColumnData
                        {
                            ColumnName = "요기요",
                            PropretyName="YogiyoSum",
                            ColumnType = typeof(int),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.Number
                        },
                        new ExcelColumnData
                        {
                            ColumnName = "요기요 건수",
                            PropretyName="YogiyoCount",
                            ColumnType = typeof(int),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.Int
                        },
                        new ExcelColumnData
                        {
                            ColumnName = "기타",
                            PropretyName="OtherSum",
                            ColumnType = typeof(int),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.Number
                        },
                        new ExcelColumnData
                        {
                            ColumnName = "기타 건수",
                            PropretyName="OtherCount",
                            ColumnType = typeof(int),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.Int
                        },
                        new ExcelColumnData
                        {
                            ColumnName = "합계",
                            PropretyName="TotalSum",
                            ColumnType = typeof(int),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.Number
                        },
                        new ExcelColumnData
                        {
                            ColumnName = "합계 건수",
                            PropretyName="TotalCount",
                            ColumnType = typeof(int),
                            ColumnWidth = 20,
                            CellContentType = CellContentType.Int
                        }
                    };
            try
            {
                if (ExcelHelper.SaveExcel(sheetName, excelColumnDatas, DeliveryStatisticsDataList,TotalDeliveryStatData))
                {
                    // The alert text is set on the shared core before the window opens, and the
                    // window is requested through the application dispatcher.
                    BrideVexCore.Instance.AlertMessage = "엑셀 저장이\r\n완료 되었습니다.";

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Assist.WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), true);
                    }));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("엑셀 저장 실패 Message : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Properties.Resources.ExcelSaveError, "엑셀 저장 실패");
            }
        }
        
        /// <summary>
        /// Replaces the rows for the current range and builds a fresh total row. Failures are
        /// logged and shown in a message box. If summing throws after the list was assigned, the
        /// new rows stay and TotalDeliveryStatData keeps its old value.
        /// </summary>
        private void GetDeliveryStat()
        {
            try
            {
                // The third argument comes from the IsStatisticsIso setting, which the "IsIso" and
                // "IsTax" buttons set before they load the rows again.
                DeliveryStatisticsDataList = BrideVexCore.Instance.GetDeliveryStat(SearchStartDate, SearchEndDate,Properties.Settings.Default.IsStatisticsIso);

                // A new instance each time, so the total never carries sums from an earlier
                // search.
                DeliveryStatData deliveryStatData = new DeliveryStatData();

                // Reflection totals every int property that has a public setter. For example, two
                // rows with BaeminCount 3 and 5 give a total BaeminCount of 8. Properties of other
                // types, such as StatDate, keep their default values. Read-only int properties are
                // skipped.
                var props = typeof(DeliveryStatData).GetProperties();
                for (int i = 0; i < props.Length; i++)
                {
                    var propertyInfo = props[i];

                    var propertyType = propertyInfo.PropertyType;
                    
                    if (propertyType == typeof(int))
                    {
                        if (propertyInfo.GetSetMethod()!=null)
                        {
                            // The value is read as object and cast through dynamic to int before
                            // summing. An empty list gives 0 for every summed property.
                            propertyInfo.SetValue(deliveryStatData, DeliveryStatisticsDataList.Sum(item => (int)(dynamic)propertyInfo.GetValue(item, null)), null);
                        }
                    }

                }

                // Assigned only after all sums are set, so the view receives the finished total
                // row in one property change.
                TotalDeliveryStatData = deliveryStatData;
            }
            catch (RestApiException restApiException)
            {
                Logger.Error("배달료 통계 조회 오류 Code : {0}, Message : {1}", restApiException.Code, restApiException.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, restApiException.Message, "배달료 통계 조회 오류");
            }
            catch (Exception ex)
            {
                Logger.Error("배달료 통계 조회 오류 Message : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Properties.Resources.SystemErrorMessage, "배달료 통계 조회 오류");
            }
        }

        /// <summary>
        /// Rebuilds the four count series and the X labels from the loaded rows, then adds to
        /// SeriesCollection only the series whose check box is set. All four series are always
        /// built, so unchecking one only leaves it out of the collection.
        /// </summary>
        protected virtual void CreateChartGraph()
        {
            if (DeliveryStatisticsDataList == null)
                return;

            // Clearing and refilling an existing List<string> raises no property change from this
            // class; only the first assignment here notifies the view.
            if (LabelsX == null)
                LabelsX = new List<string>();
            else
                LabelsX.Clear();

            var lineSeriesSum = CreateLineSeries("합계", "#5a5a5a", new LiveCharts.ChartValues<int>());
            var lineSeriesBaemin = CreateLineSeries("배달의 민족", "#2ac1bc", new LiveCharts.ChartValues<int>());
            var lineSeriesYogiyo = CreateLineSeries("요기요", "#df1521", new LiveCharts.ChartValues<int>());
            var lineSeriesOther = CreateLineSeries("기타", "#0000ff", new LiveCharts.ChartValues<int>());

            // The rows are copied and sorted by StatDate in ascending order, so the points run
            // from oldest to newest whatever order the list is in. Each row adds one point to
            // every series and one label, which keeps values and labels index-aligned.
            foreach (var item in new List<DeliveryStatData>(DeliveryStatisticsDataList).OrderBy(item => item.StatDate).ToList())
            {
                // The chart plots counts only; the Sum amounts appear in the table and the Excel
                // export but not here.
                lineSeriesSum.Values.Add(item.TotalCount);
                lineSeriesBaemin.Values.Add(item.BaeminCount);
                lineSeriesYogiyo.Values.Add(item.YogiyoCount);
                lineSeriesOther.Values.Add(item.OtherCount);

                // Labels are month/day only, so a 90-day range spanning two years gives no year on
                // the axis.
                LabelsX.Add(string.Format("{0:MM}/{0:dd}", item.StatDate));
            }

            // The existing collection is normally reused and cleared, which keeps the instance the
            // view is bound to. A new collection is created only if the property was set to null.
            if (SeriesCollection == null)
                SeriesCollection = new LiveCharts.SeriesCollection();
            else
                SeriesCollection.Clear();

            if (IsSumChecked)
                SeriesCollection.Add(lineSeriesSum);

            if (IsBaeminChecked)
                SeriesCollection.Add(lineSeriesBaemin);

            if (IsYogiyoChecked)
                SeriesCollection.Add(lineSeriesYogiyo);

            if (IsOtherChecked)
                SeriesCollection.Add(lineSeriesOther);
        }

        /// <summary>
        /// Builds one line series with straight segments between points, a fully transparent area
        /// fill and an opaque stroke, both in the given "#rrggbb" colour.
        /// </summary>
        protected LiveCharts.Wpf.LineSeries CreateLineSeries(string title, string color, LiveCharts.IChartValues values)
        {
            LiveCharts.Wpf.LineSeries lineSeries = new LiveCharts.Wpf.LineSeries();
            lineSeries.Title = title;
            lineSeries.Values = values;
            // A smoothness of 0 draws straight lines between points instead of curves.
            lineSeries.LineSmoothness = 0;
            // The fill opacity is 0, so the area under the line stays invisible while the series
            // keeps its colour for the legend and stroke.
            lineSeries.Fill = new System.Windows.Media.SolidColorBrush
            {
                Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color),
                Opacity = 0,
            };
            lineSeries.Stroke = new System.Windows.Media.SolidColorBrush
            {
                Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color),
                Opacity = 1,
            };

            return lineSeries;
        }
    }
}
