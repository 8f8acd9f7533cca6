/*
 * A view model for a sales statistics screen that fetches per-day sales rows for a date range from
 * BrideVexCore.Instance.GetSalesStat. It builds a total row by summing, through reflection, every
 * settable int property across those rows, and exposes both to bindings. Commands arriving through
 * ButtonAction set the range to 7, 30 or 90 days ending now, switch between grid and chart views,
 * flip the IsStatisticsIso setting and export to Excel. CreateChartGraph turns the fetched list
 * into one line series of daily Sum values with month/day labels, so it can only draw after
 * GetSalesStat has filled SalesStatisticsDataList. The date range, the list, the total and the
 * chart objects live in fields shared by all of these methods.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// Overrides AcyncInitializeData and ButtonAction from BaseViewModel and calls the base version
    /// first in both.
    /// </summary>
    public class SalesStatisticsVM : BaseViewModel
    {
        #region 생성자
        public SalesStatisticsVM()
        {
            // Formats chart Y values with thousands separators and a 원 suffix, so 1234567 becomes
            // "1,234,567원". Under the "###,###" pattern a value of 0 prints no digits, only the
            // suffix.
            YFormatter = value => string.Format("{0:###,###}원", value);
            // End is now and start is six days earlier, so the default range covers seven calendar
            // days counting today. This matches _IsToWeek starting true. Both ends keep the
            // current time of day.
            SearchEndDate = DateTime.Now;
            SearchStartDate = DateTime.Now.AddDays(-6);
        }
        #endregion

        #region 변수선언
        /// <summary>
        /// Starts true to match the seven-day range set in the constructor. No code in this class
        /// changes these three flags afterward; only their setters, as used by bindings, do.
        /// </summary>
        private bool _IsToWeek = true;
        private bool _IsToMonth;
        private bool _IsTo3Month;
        /// <summary>
        /// False means the grid is shown and true means the chart is shown; the "Chart" and "Cell"
        /// commands switch it.
        /// </summary>
        private bool _IsChartMode;

        private DateTime _SearchStartDate;
        private DateTime _SearchEndDate;

        private SalesStatData _TotalSalesStatisticsData;
        private ObservableCollection<SalesStatData> _SalesStatisticsDataList;

        /// <summary>
        /// Stays null until the first CreateChartGraph call creates it.
        /// </summary>
        private List<string> _LabelsX;

        /// <summary>
        /// Created up front so a chart binding has a collection before the first draw.
        /// CreateChartGraph then clears and reuses this instance.
        /// </summary>
        private SeriesCollection _SeriesCollection = new SeriesCollection();
        #endregion

        #region Property
        public bool IsToWeek
        {
            get { return _IsToWeek; }
            set
            {
                // Like every setter here, this raises the change notification even when the new
                // value equals the old one.
                _IsToWeek = value;
                OnPropertyChanged("IsToWeek");
            }
        }

        public bool IsToMonth
        {
            get { return _IsToMonth; }
            set
            {
                _IsToMonth = value;
                OnPropertyChanged("IsToMonth");
            }
        }

        public bool IsTo3Month
        {
            get { return _IsTo3Month; }
            set
            {
                _IsTo3Month = value;
                OnPropertyChanged("IsTo3Month");
            }
        }

        public bool IsChartMode
        {
            get { return _IsChartMode; }
            set
            {
                _IsChartMode = value;
                OnPropertyChanged("IsChartMode");
            }
        }

        public DateTime SearchStartDate
        {
            get { return _SearchStartDate; }
            set
            {
                _SearchStartDate = value;
                OnPropertyChanged("SearchStartDate");
            }
        }

        public DateTime SearchEndDate
        {
            get { return _SearchEndDate; }
            set
            {
                _SearchEndDate = value;
                OnPropertyChanged("SearchEndDate");
            }
        }

        /// <summary>
        /// 차트
        /// </summary>
        public SeriesCollection SeriesCollection
        {
            get { return _SeriesCollection; }
            set
            {
                _SeriesCollection = value;
                OnPropertyChanged("SeriesCollection");
            }
        }

        public SalesStatData TotalSalesStatisticsData
        {
            get { return _TotalSalesStatisticsData; }
            set
            {
                _TotalSalesStatisticsData = value;
                OnPropertyChanged("TotalSalesStatisticsData");
            }
        }

        public ObservableCollection<SalesStatData> SalesStatisticsDataList
        {
            get { return _SalesStatisticsDataList; }
            set
            {
                _SalesStatisticsDataList = value;
                OnPropertyChanged("SalesStatisticsDataList");
            }
        }

        /// <summary>
        /// 랩
        /// </summary>
        public List<string> LabelsX
        {
            get { return _LabelsX; }
            set
            {
                // After the first draw, CreateChartGraph clears and refills the same list instead
                // of assigning a new one, so this notification fires only when the list is first
                // created.
                _LabelsX = value;
                OnPropertyChanged("LabelsX");
            }
        }

        /// <summary>
        /// 차트 돈 포멧팅
        /// </summary>
        public Func<double, string> YFormatter { get; set; }
        #endregion

        #region BaseViewModel 오버라이드
        /// <summary>
        /// 비동기로 초기화 해줘야 하는 데이터들 초기화
        /// </summary>
        public override void AcyncInitializeData()
        {
            // Loads the statistics for the range the constructor set, so the grid has data when
            // the screen opens.
            base.AcyncInitializeData();

            // 결제 통계
            GetSalesStat();
        }

        /// <summary>
        /// UI Command
        /// </summary>
        /// <param name="obj"></param>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);
            // Each case matches an exact command string; any other string does nothing beyond the
            // base call.
            switch (obj)
            {
                case "ToWeek":
                    // Subtracting 6, 29 and 89 days yields ranges of 7, 30 and 90 days counting
                    // today. The IsToWeek, IsToMonth and IsTo3Month flags are not touched here.
                    SearchStartDate = DateTime.Now.AddDays(-6);
                    SearchEndDate = DateTime.Now;

                    GetSalesStat();
                    break;
                case "ToMonth":
                    SearchStartDate = DateTime.Now.AddDays(-29);
                    SearchEndDate = DateTime.Now;

                    GetSalesStat();
                    break;
                case "To3Month":
                    SearchStartDate = DateTime.Now.AddDays(-89);
                    SearchEndDate = DateTime.Now;

                    GetSalesStat();
                    break;
                case "CalendarSearch":
                    // Keeps the start date the user picked and only moves the end to now before
                    // fetching.
                    SearchEndDate = DateTime.Now;

                    GetSalesStat();
                    break;
                case "Chart":
                    // The chart is rebuilt only when switching it on, so it shows the list as it
                    // stood at that moment. Later range fetches do not redraw it, except through
                    // the IsIso/IsTax path.
                    if (!IsChartMode)
                    {
                        IsChartMode = true;

                        CreateChartGraph();
                    }
                    else
                    {
                        IsChartMode = false;
                    }
                    break;
                case "Cell":
                    // Forces the grid view without clearing the chart data, so the old series
                    // remains until the next rebuild.
                    IsChartMode = false;
                    break;
                case "SaveCardExcel":
                    {
                        // Both dates are written as six-digit yyMMdd values, which makes the name
                        // differ for each range.
                        string FileName = $"카드 매출 통계 {SearchStartDate:yyMMdd}-{SearchEndDate:yyMMdd}";

                        try
                        {
                            // Exports only three columns, date, card count and card sum. Each
                            // PropretyName names the SalesStatData property that ExcelHelper reads
                            // for that column.
                            ExcelColumnData[] columns = new ExcelColumnData[]
                            {
                                new ExcelColumnData{ ColumnName="날짜", PropretyName="StatDate", ColumnType = typeof(System.DateTime), ColumnWidth = 20, CellContentType=CellContentType.Date},
                                new ExcelColumnData{ ColumnName="카드 결제 - 건 수", PropretyName="CardCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                                new ExcelColumnData{ ColumnName="카드 결제 - 매출 합계", PropretyName="CardSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency}
                            };
                            // 엑셀 저장
                            if (ExcelHelper<SalesStatData>.SaveExcel(FileName, columns, SalesStatisticsDataList, TotalSalesStatisticsData))
                            {
                                // The message is stored before the alert window is requested on
                                // the UI dispatcher. When SaveExcel returns false, no alert
                                // appears and no error is shown.
                                BrideVexCore.Instance.AlertMessage = "엑셀 저장이\r\n완료 되었습니다.";
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), true);
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception is logged with its full text, and the user sees the
                            // generic Excel save error message.
                            Logger.Error("엑셀 저장 실패 Message : {0}", ex.ToString());
                            RequestMainWindowVM.RequestShowMessageBox(this, Resources.ExcelSaveError, "엑셀 저장 실패");
                        }

                        break;
                    }
                case "SaveExcel":
                    // Virtual, so a derived view model can replace the full export.
                    SaveExcel();
                    break;
                // "IsIso" sets and "IsTax" clears the saved setting Settings.Default.IsStatisticsIso,
                // which GetSalesStat reads, so the rows are fetched again under it and redrawn.
                case "IsIso":
                case "IsTax":
                    // The comparison yields true for "IsIso" and false for "IsTax". Save()
                    // persists the value, so it also applies in later sessions.
                    Settings.Default.IsStatisticsIso = obj == "IsIso";
                    Settings.Default.Save();
                    GetSalesStat();
                    // Redraws even when the grid is showing. If the fetch failed before any list
                    // was loaded, CreateChartGraph returns without drawing.
                    CreateChartGraph();
                    break;
            }
        }
        #endregion

        #region 코드 비하인드 (도메인에서 분리되어야함)
        /// <summary>
        /// 엑셀 저장
        /// </summary>
        protected virtual void SaveExcel()
        {
            // Writes a date column followed by ten count/sum pairs, 21 columns in all.
            // TotalSalesStatisticsData is passed as the summary row.
            string FileName = $"매출 통계 {SearchStartDate:yyMMdd}-{SearchEndDate:yyMMdd}";

            try
            {
                ExcelColumnData[] columns = new ExcelColumnData[]
                {
                    new ExcelColumnData{ ColumnName="날짜", PropretyName="StatDate", ColumnType = typeof(System.DateTime), ColumnWidth = 20, CellContentType=CellContentType.Date},
                    new ExcelColumnData{ ColumnName="배달 유형 - 건 수", PropretyName="DeliveryCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="배달 유형 - 매출 합계", PropretyName="DeliverySum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="포장 유형 - 건 수", PropretyName="TakeoutCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="포장 유형 - 매출 합계", PropretyName="TakeoutSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="자체 유형 - 건 수", PropretyName="SelfCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="자체 유형 - 매출 합계", PropretyName="SelfSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="카드 결제 - 건 수", PropretyName="CardCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="카드 결제 - 매출 합계", PropretyName="CardSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="현금 결제 - 건 수", PropretyName="CashCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="현금 결제 - 매출 합계", PropretyName="CashSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="선결제 결제 - 건 수", PropretyName="AdvanceCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="선결제 결제 - 매출 합계", PropretyName="AdvanceSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="배달의 민족 - 건 수", PropretyName="BaeminCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="배달의 민족 - 매출 합계", PropretyName="BaeminSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="요기요 - 건 수", PropretyName="YogiyoCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="요기요 - 매출 합계", PropretyName="YogiyoSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="기타 - 건 수", PropretyName="OtherCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="기타 - 매출 합계", PropretyName="OtherSum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency},
                    new ExcelColumnData{ ColumnName="합계 건 수", PropretyName="SumCount", ColumnType = typeof(System.Int32),ColumnWidth = 20, CellContentType=CellContentType.Number},
                    new ExcelColumnData{ ColumnName="합계", PropretyName="Sum", ColumnType = typeof(System.Int32), ColumnWidth = 20, CellContentType=CellContentType.Currency}
                };
                // 엑셀 저장
                if (ExcelHelper<SalesStatData>.SaveExcel(FileName, columns, SalesStatisticsDataList, TotalSalesStatisticsData))
                {
                    BrideVexCore.Instance.AlertMessage = "엑셀 저장이\r\n완료 되었습니다.";
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(MainWindowVM), true);
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.Error("엑셀 저장 실패 Message : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.ExcelSaveError, "엑셀 저장 실패");
            }
        }

        /// <summary>
        /// 결제 통계 그리드 데이터 가져오기
        /// </summary>
        private void GetSalesStat()
        {
            try
            {
                // Uses the current range and the saved IsStatisticsIso flag. If this call throws,
                // both the list and the total keep their previous values.
                SalesStatisticsDataList = BrideVexCore.Instance.GetSalesStat(SearchStartDate, SearchEndDate, Settings.Default.IsStatisticsIso);
                // Starts from a fresh object, so properties that are not summed, such as StatDate,
                // keep their default values.
                SalesStatData item = new SalesStatData();

                // Each public int property with a public setter gets the sum of that property
                // across all rows. For example, rows with CardCount 3 and 5 give a total CardCount
                // of 8. An empty list gives 0 for every summed property.
                PropertyInfo[] properties = typeof(SalesStatData).GetProperties();
                for (int i = 0; i < properties.Length; i++)
                {
                    // 값 세팅만 가능하고 가져오기만 하는 속성은 제외
                    if (properties[i].GetSetMethod() == null) continue;

                    Type type = properties[i].PropertyType;

                    // Only properties whose type is exactly int are summed; long, decimal and int?
                    // properties stay at their defaults. Summing int with LINQ is checked, so
                    // overflow throws and is caught by the general handler below.
                    if (type == typeof(int))
                        properties[i].SetValue(item, SalesStatisticsDataList.Sum(x => (int)properties[i].GetValue(x)), null);
                }
                // Assigned only after the loop finishes, so bindings never see a half-filled
                // total.
                TotalSalesStatisticsData = item;
            }
            catch (RestApiException ex)
            {
                // API errors show the server's own message, while any other error shows a generic
                // system message.
                Logger.Error("매출 통계 조회 오류 Code : {0}, Message : {1}", ex.Code, ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "매출 통계 조회 오류");
            }
            catch (Exception ex)
            {
                Logger.Error("매출 통계 조회 오류 Message : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "매출 통계 조회 오류");
            }
        }

        /// <summary>
        /// 차트 그래프 그리기
        /// </summary>
        private void CreateChartGraph()
        {
            // Without a fetched list there is nothing to plot, and the existing chart is left
            // unchanged.
            if (SalesStatisticsDataList == null)
                return;

            if (LabelsX == null)
                LabelsX = new List<string>();
            else
                LabelsX.Clear();

            // Only one series is built; its values are ints taken from each row's Sum.
            LineSeries series1 = CreateLineSeries("매출 합계", "#5a5a5a", new ChartValues<int>());

            // Sorting by StatDate ascending keeps the x-axis in date order whatever order the rows
            // arrive in. Because each row adds one value and one label, the indexes of both stay
            // aligned.
            foreach (SalesStatData item in SalesStatisticsDataList.OrderBy(item => item.StatDate).ToList())
            {
                series1.Values.Add(item.Sum);
                // Month and day are each padded to two digits, so month 3, day 5 becomes "03/05".
                LabelsX.Add(string.Format("{0:MM}/{0:dd}", item.StatDate));
            }

            // Clearing before adding keeps exactly one series in the collection after every
            // redraw.
            if (SeriesCollection == null)
                SeriesCollection = new LiveCharts.SeriesCollection();
            else
                SeriesCollection.Clear();

            SeriesCollection.Add(series1);
        }

        /// <summary>
        /// 라인 차트 그리기
        /// </summary>
        /// <param name="title"></param>
        /// <param name="color"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        private LineSeries CreateLineSeries(string title, string color, IChartValues values)
        {
            // Creates a line series with straight segments and no area fill, drawn in the given
            // colour.
            LineSeries series1 = new LineSeries();
            series1.Title = title;
            series1.Values = values;
            // Zero smoothness draws straight segments between points instead of curves.
            series1.LineSmoothness = 0;
            // A fill opacity of 0 hides the area under the line, while the stroke below is fully
            // opaque. Both brushes parse the same color string, and one that ColorConverter can't
            // parse throws.
            series1.Fill = new SolidColorBrush()
            {
                Color = (Color)ColorConverter.ConvertFromString(color),
                Opacity = 0
            };
            series1.Stroke = new SolidColorBrush()
            {
                Color = (Color)ColorConverter.ConvertFromString(color),
                Opacity = 1
            };

            return series1;
        }
        #endregion
    }
}
