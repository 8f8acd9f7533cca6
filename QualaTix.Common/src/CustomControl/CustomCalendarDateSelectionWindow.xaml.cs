/*
 * Shows a month grid of day buttons for picking one date or, in multi-select mode, a start and end
 * date, all written into a shared CustomCalendarData. The SelectedDateTime setter rebuilds the
 * grid and paints the current range whenever the shown month changes or a redraw is needed. The
 * calendarData setter only refreshes the start/end text boxes and their delete buttons. Day clicks
 * go through UpdateSelectionUI, which updates the stored dates, repaints the range and, in single
 * mode, closes the window. Year and month pickers are hosted in ccTopControl and feed their choice
 * back into SelectedDateTime.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// CustomCalendarDateSelectionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomCalendarDateSelectionWindow : Window
    {
        /// <summary>
        /// Colour codes are parsed with BrushConverter at each use; start and end share one code,
        /// and the between colour also fills the start and end buttons themselves in
        /// UpdateSelectionUI.
        /// </summary>
        private const string START_DATE_COLOR_CODE = "#FF0164";
        private const string END_DATE_COLOR_CODE = "#FF0164";
        private const string BETWEEN_DATE_COLOR_CODE = "#ABDEE2";
        private const string NOT_SELECTED_MONTH_DAY_COLOR_CODE = "#C4C4C4";

        //다중 선택 여부
        private readonly bool _isMultiSelectMode;

        //화면 선택 년월
        private DateTime _SelectedDateTime;

        //최초 시작 일시
        private DateTime _calendarStartDate;

        //최초 선택모드
        private CalendarSelectionMode _calendarSelectionMode;

        //캘린더 데이터
        private CustomCalendarData _calendarData;

        //시작일자 버튼
        private CustomCalendarDayButton _startDayButton;

        //종료일자 버튼
        private CustomCalendarDayButton _endDayButton;

        /// <summary>
        /// 검색여부
        /// </summary>
        public bool IsSearch { get; set; }

        /// <summary>
        /// 화면 선택일
        /// <para>화면에 선택된 연월 정보</para>
        /// </summary>
        private DateTime SelectedDateTime
        {
            get { return _SelectedDateTime; }
            set
            {
                // Assigning this property is how the grid is redrawn, so code that needs a repaint
                // assigns it, even to its own value. It reads _calendarStartDate and calendarData,
                // so both must be set before the first assignment.
                _SelectedDateTime = value;

                //시작일이 속한 달보다 이전으로 못가게 설정
                btnBeforeMonth.IsEnabled = (_calendarStartDate < _SelectedDateTime);

                //이번달 1일
                DateTime dateinfo = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                //다음월 1일
                DateTime nextMonth = new DateTime(_SelectedDateTime.AddMonths(1).Year, _SelectedDateTime.AddMonths(1).Month, 1);
                //이번달 이후로 못가게 설정
                btnNextMonth.IsEnabled = (dateinfo >= nextMonth);

                txtYear.Text = _SelectedDateTime.Year.ToString();
                txtMonth.Text = _SelectedDateTime.Month.ToString();

                //초기화
                ufgDayList.Children.Clear();

                //이전월의 마지막 날을 구함
                DateTime d = _SelectedDateTime.AddMonths(-1);
                // d becomes the last day of the previous month; its weekday decides how many
                // leading cells the first week needs.
                int dayInMonth = DateTime.DaysInMonth(d.Year, d.Month);
                d = new DateTime(d.Year, d.Month, dayInMonth);

                // DayOfWeek counts Sunday as 0 through Saturday as 6, so the grid's weeks start on
                // Sunday.
                int dayOfWeek = (int)d.DayOfWeek;

                // For March 2024, February has 29 days and Feb 29 is a Thursday (4), so dayIndex =
                // 29 - 4 - 1 = 24 and the loop adds days 25 to 29, which are Sunday to Thursday.
                int dayIndex = dayInMonth - dayOfWeek - 1;

                //이전월 배치
                while (dayIndex < dayInMonth)
                {
                    //이전월 마지막 날이 토요일이면 배치하지 않음
                    if (d.DayOfWeek == DayOfWeek.Saturday)
                        break;

                    // Leading cells are greyed and use BeforeMonthDay_Click, which moves the view
                    // back one month before recording the click.
                    CustomCalendarDayButton btnDay = new CustomCalendarDayButton();
                    btnDay.Text = (dayIndex + 1).ToString();
                    btnDay.btnDay.Foreground = (Brush)new BrushConverter().ConvertFromString(NOT_SELECTED_MONTH_DAY_COLOR_CODE);
                    btnDay.DateTime = new DateTime(_SelectedDateTime.AddMonths(-1).Year, _SelectedDateTime.AddMonths(-1).Month, dayIndex + 1);

                    //시작일보다 이전이면 비활성화
                    if (btnDay.DateTime < _calendarStartDate)
                        btnDay.IsEnabled = false;

                    btnDay.Click += BeforeMonthDay_Click;

                    ufgDayList.Children.Add(btnDay);
                    dayIndex++;
                }

                //대상월의 총 날짜수
                int daysInSelectedMonth = DateTime.DaysInMonth(_SelectedDateTime.Year, _SelectedDateTime.Month);

                // When the previous month ends on Saturday no leading cells were added, so
                // dayOfWeek becomes -1 to make the count formula below start from zero.
                if (d.DayOfWeek == DayOfWeek.Saturday)
                {
                    //토요일이면
                    dayOfWeek = -1;
                }

                // Count - dayOfWeek - 1 removes the leading cells from the count, so the loop adds
                // exactly one button per day of the shown month; in the March 2024 example it
                // starts at 5 - 4 - 1 = 0 and stops after 31 buttons, leaving Count at 36.
                int day = 0;
                //이번달 배치
                while ((ufgDayList.Children.Count - dayOfWeek - 1) < daysInSelectedMonth)
                {
                    CustomCalendarDayButton datebtn = new CustomCalendarDayButton();
                    datebtn.Text = (day + 1).ToString();
                    datebtn.DateTime = new DateTime(_SelectedDateTime.Year, _SelectedDateTime.Month, day + 1);
                    datebtn.Click += SelectedMonthDay_Click;
                    // Buttons hold midnight, so today's button (midnight <= now) stays enabled and
                    // any later day is disabled.
                    if (System.DateTime.Now < datebtn.DateTime) //오늘 날짜 보다 같거나 이전인지 체크
                        datebtn.IsEnabled = false;
                    else
                        datebtn.IsEnabled = true;

                    //시작일보다 이전이면 비활성화
                    if (datebtn.DateTime < _calendarStartDate)
                        datebtn.IsEnabled = false;

                    ufgDayList.Children.Add(datebtn);

                    day++;
                }

                //다음월
                day = 0;

                // Pads the last week with next-month days until the grid is whole weeks: with 36
                // cells it adds April 1 to 6 for 42 in total.
                while ((ufgDayList.Children.Count % 7) > 0)
                {
                    CustomCalendarDayButton datebtn = new CustomCalendarDayButton();
                    datebtn.Text = (day + 1).ToString();
                    datebtn.btnDay.Foreground = (Brush)new BrushConverter().ConvertFromString(NOT_SELECTED_MONTH_DAY_COLOR_CODE);
                    datebtn.DateTime = new DateTime(_SelectedDateTime.AddMonths(1).Year, _SelectedDateTime.AddMonths(1).Month, day + 1);

                    datebtn.Click += NextMonthDay_Click;

                    //오늘 이후면 비활성화
                    if (System.DateTime.Now < datebtn.DateTime)
                        datebtn.IsEnabled = false;

                    //시작일보다 이전이면 비활성화
                    if (datebtn.DateTime < _calendarStartDate)
                        datebtn.IsEnabled = false;

                    ufgDayList.Children.Add(datebtn);

                    day++;
                }

                //선택영역 표현
                foreach (var i in ufgDayList.Children)
                {
                    // This pass restores the saved range on the freshly built buttons, since Clear
                    // discarded the buttons that were painted before.
                    if (i.GetType() == typeof(CustomCalendarDayButton))
                    {
                        var btn = i as CustomCalendarDayButton;

                        // Year 1 is the "not set" marker, so the fill appears only when both dates
                        // are set; the range here includes both ends.
                        if (calendarData.StartDate.Year > 1 && calendarData.EndDate.Year > 1
                            && calendarData.StartDate.Date <= btn.DateTime.Date
                            && btn.DateTime.Date <= calendarData.EndDate.Date)
                        {
                            btn.btnDay.Background = (Brush)new BrushConverter().ConvertFromString(BETWEEN_DATE_COLOR_CODE);
                        }
                        else
                        {
                            btn.bdStartDayLine.Background = Brushes.Transparent;
                            btn.bdEndDayLine.Background = Brushes.Transparent;
                            btn.btnDay.Background = Brushes.Transparent;
                        }

                        // Because of else-if, a day equal to both start and end gets only the
                        // start line.
                        if (calendarData.StartDate.Year == btn.DateTime.Year
                            && calendarData.StartDate.Month == btn.DateTime.Month
                            && calendarData.StartDate.Day == btn.DateTime.Day)
                        {
                            // Rebinds the field to the new button for that date, so later clicks
                            // repaint a button that is on the grid.
                            _startDayButton = btn;

                            _startDayButton.bdStartDayLine.Background = (Brush)new BrushConverter().ConvertFromString(START_DATE_COLOR_CODE);
                        }
                        else if (calendarData.EndDate.Year == btn.DateTime.Year
                            && calendarData.EndDate.Month == btn.DateTime.Month
                            && calendarData.EndDate.Day == btn.DateTime.Day)
                        {
                            _endDayButton = btn;

                            _endDayButton.bdEndDayLine.Background = (Brush)new BrushConverter().ConvertFromString(END_DATE_COLOR_CODE);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 화면 선택 일자
        /// </summary>
        private CustomCalendarData calendarData
        {
            get { return _calendarData; }
            set
            {
                // Only refreshes the two text boxes and delete buttons from the stored dates; it
                // does not redraw the grid, so callers that change dates assign SelectedDateTime
                // too.
                _calendarData = value;

                txtStartDate.Text = string.Empty;
                btnStartDateDelete.Visibility = Visibility.Collapsed;

                txtEndDate.Text = string.Empty;
                btnEndDateDelete.Visibility = Visibility.Collapsed;

                DateTime dateTime = _calendarData.StartDate;

                // A year of 1 means the date is unset, leaving its box empty and its delete button
                // hidden.
                if (dateTime.Year != 1)
                {
                    txtStartDate.Text = string.Format("{0:yyyy-MM-dd}", _calendarData.StartDate);
                    btnStartDateDelete.Visibility = Visibility.Visible;
                }

                dateTime = _calendarData.EndDate;

                if (dateTime.Year != 1)
                {
                    txtEndDate.Text = string.Format("{0:yyyy-MM-dd}", _calendarData.EndDate);
                    btnEndDateDelete.Visibility = Visibility.Visible;
                }
            }
        }

        public CustomCalendarDateSelectionWindow(CustomCalendarData calendarData, bool isMultiSelectMode, DateTime calendarStartDate, CalendarSelectionMode calendarSelectionMode = CalendarSelectionMode.Day)
        {
            InitializeComponent();

            // Goes through the property setter so the text boxes show any dates passed in.
            this.calendarData = calendarData;

            _isMultiSelectMode = isMultiSelectMode;

            _calendarSelectionMode = calendarSelectionMode;

            // Must be set before SelectedDateTime is assigned below, because the setter uses it to
            // disable earlier days and the previous-month button.
            _calendarStartDate = calendarStartDate;

            gdMultiSelectArea.Visibility = _isMultiSelectMode ? Visibility.Visible : Visibility.Collapsed;

            //선택된 날짜 정보가 없으면
            if (calendarData == null || calendarData.SelectDate.Year == 1 || calendarData.SelectDate.Year == 1001)
                //현재날짜 기준으로 캘린더 보여주기
                SelectedDateTime = DateTime.Now;
            else
                //선택된 날짜 기준으로 캘린더 보여주기
                SelectedDateTime = calendarData.SelectDate;

            #region [DatePicker Align Fix]
            //월 선택 모드이면 년 선택자부터 출력
            if (_calendarSelectionMode == CalendarSelectionMode.Month)
            {
                // In Month mode the year picker opens first; its YearClick then opens the month
                // picker, and MonthClick stores the month and closes.
                CustomCalendarSelectYear customCalendarSelectYear = new CustomCalendarSelectYear(_calendarStartDate);
                customCalendarSelectYear.YearClick += new CustomCalendarEventHandler(CustomCalendarSelectYear_YearClick);

                this.ccTopControl.Content = customCalendarSelectYear;
            }
            #endregion [DatePicker Align Fix]
        }

        #region [ Day Click Event ]


        /// <summary>
        /// 이전달의 날짜 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BeforeMonthDay_Click(object sender, RoutedEventArgs e)
        {
            //이전달 활성화
            SelectedDateTime = SelectedDateTime.AddMonths(-1);

            // The view has already moved back a month, so UpdateSelectionUI pairs the new month
            // with the clicked button's day text; the clicked button itself is no longer on the
            // rebuilt grid.
            CustomCalendarDayButton clickButton = sender as CustomCalendarDayButton;

            UpdateSelectionUI(clickButton);
        }


        /// <summary>
        /// 대상월의 날짜 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedMonthDay_Click(object sender, RoutedEventArgs e)
        {
            // A current-month click needs no month change; the button's own month matches
            // SelectedDateTime.
            CustomCalendarDayButton clickButton = sender as CustomCalendarDayButton;

            UpdateSelectionUI(clickButton);
        }

        /// <summary>
        /// 다음달의 날짜 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextMonthDay_Click(object sender, RoutedEventArgs e)
        {
            //다음달 활성화
            SelectedDateTime = SelectedDateTime.AddMonths(1);

            // Same as the previous-month case: the view moves forward first so the button's day
            // text is read against the next month.
            CustomCalendarDayButton clickButton = sender as CustomCalendarDayButton;

            UpdateSelectionUI(clickButton);
        }

        #endregion [ Day Click Event ]

        #region[Calendar Event]
        /// <summary>
        /// 이전달 버튼을 클릭한다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBeforeMonth_Click(object sender, RoutedEventArgs e)
        {
            //이전달 활성화
            SelectedDateTime = SelectedDateTime.AddMonths(-1);
        }

        /// <summary>
        /// 다음달 버튼을 클릭한다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNextMonth_Click(object sender, RoutedEventArgs e)
        {
            //다음달 활성화
            SelectedDateTime = SelectedDateTime.AddMonths(1);
        }

        private void btnStartDateDelete_Click(object sender, RoutedEventArgs e)
        {
            // Resets the start to the year-1 empty marker, then reruns both setters: the first
            // clears the text box, the second repaints the grid without the start line.
            calendarData.StartDate = new DateTime(1, 1, 1);
            calendarData = calendarData;
            SelectedDateTime = SelectedDateTime;
            // Cleared after the redraw; with the start unset, UpdateSelectionUI treats the next
            // click as filling an empty start.
            _startDayButton = null;
        }

        private void btnEndDateDelete_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the start-date delete for the end date.
            calendarData.EndDate = new DateTime(1, 1, 1);
            calendarData = calendarData;
            SelectedDateTime = SelectedDateTime;
            _endDayButton = null;
        }

        /// <summary>
        /// 선택된 날짜 년
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtYear_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The year picker replaces whatever is in ccTopControl; the grid stays underneath
            // until a year is chosen.
            CustomCalendarSelectYear customCalendarSelectYear = new CustomCalendarSelectYear(_calendarStartDate);
            customCalendarSelectYear.YearClick += new CustomCalendarEventHandler(CustomCalendarSelectYear_YearClick);

            this.ccTopControl.Content = customCalendarSelectYear;
        }

        /// <summary>
        /// 선택될 년을 클릭한다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomCalendarSelectYear_YearClick(object sender, CustomCalendarEventArgs e)
        {
            // Builds the first day of the chosen year in the current month; if that is not after
            // _calendarStartDate the view goes to _calendarStartDate instead, so it cannot open
            // before the allowed start.
            DateTime select = new DateTime(e.Value, SelectedDateTime.Month, 1);

            //캘린더 시작일보다 이전으로 가지 않도록 처리
            if (_calendarStartDate < select)
            {
                SelectedDateTime = new DateTime(e.Value, SelectedDateTime.Month, 1);
            }
            else
            {
                SelectedDateTime = _calendarStartDate;
            }

            // Only Month mode continues to the month picker; Day mode just removes the overlay.
            if (_calendarSelectionMode == CalendarSelectionMode.Month)
            {
                //Month 선택자 출력
                CustomCalendarSelectMonth customCalendarSelectMonth = new CustomCalendarSelectMonth(_calendarStartDate, SelectedDateTime);
                customCalendarSelectMonth.MonthClick += new CustomCalendarEventHandler(CustomCalendarSelectMonth_MonthClick);

                this.ccTopControl.Content = customCalendarSelectMonth;
            }
            else
            {
                ccTopControl.Content = null;
            }
        }


        /// <summary>
        /// 선택된 날짜 월
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMonth_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The month picker receives both the allowed start and the current view, the same
            // arguments used after a year is chosen.
            CustomCalendarSelectMonth customCalendarSelectMonth = new CustomCalendarSelectMonth(_calendarStartDate, SelectedDateTime);
            customCalendarSelectMonth.MonthClick += new CustomCalendarEventHandler(CustomCalendarSelectMonth_MonthClick);

            this.ccTopControl.Content = customCalendarSelectMonth;
        }

        /// <summary>
        /// 선택된 월 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomCalendarSelectMonth_MonthClick(object sender, CustomCalendarEventArgs e)
        {
            // Keeps the shown year and jumps to the first of the chosen month.
            SelectedDateTime = new DateTime(SelectedDateTime.Year, e.Value, 1);

            ccTopControl.Content = null;

            //월 선택 모드이면 선택한 월로 조회
            if (_calendarSelectionMode == CalendarSelectionMode.Month)
            {
                // In Month mode the result is the first of the chosen month, stored in SelectDate
                // before closing with IsSearch set.
                calendarData.SelectDate = SelectedDateTime;
                SearchClose();
            }
        }

        /// <summary>
        /// 오늘버튼을 클릭한다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnToDay_Click(object sender, RoutedEventArgs e)
        {
            // Changes only the shown month; no date is selected.
            SelectedDateTime = DateTime.Now;
        }
        #endregion[Calendar Event]

        #region [Search Button Event]
        /// <summary>
        /// 검색버튼을 클릭한다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Confirms the current selection, which matters in multi-select mode where day clicks
            // do not close the window.
            SearchClose();
        }
        #endregion [Search Button Event]

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching IsSearch, unlike SearchClose.
            this.Close();
        }

        private void UpdateSelectionUI(CustomCalendarDayButton clickButton)
        {
            // The day comes from the button text and the month from SelectedDateTime, which is why
            // the outer-month handlers move the view first: clicking "27" in the leading row of
            // March 2024 gives 2024-02-27.
            calendarData.SelectDate = new DateTime(SelectedDateTime.Year, SelectedDateTime.Month, Convert.ToInt32(clickButton.Text));

            //단일 선택이면 바로 조회
            if (!_isMultiSelectMode)
            {
                // In single-select mode only SelectDate matters, and the window closes with
                // IsSearch set.
                SearchClose();
                return;
            }

            //시작일과 종료일이 모두 비어 있으면
            if (calendarData.StartDate.Year == 1 && calendarData.EndDate.Year == 1)
            {
                //선택일자를 시작일로 설정한다
                calendarData.StartDate = calendarData.SelectDate;
                // With nothing set, the first click becomes the start.
                _startDayButton = clickButton;
            }
            //시작일만 비어 있으면
            else if (calendarData.StartDate.Year == 1)
            {
                //종료일보다 이후이면
                if (calendarData.EndDate < calendarData.SelectDate)
                {
                    //종료일을 시작일로 설정한다
                    calendarData.StartDate = calendarData.EndDate;
                    // With only an end set, a later click pushes the old end into the start slot,
                    // keeping start <= end.
                    _startDayButton = _endDayButton;

                    //선택일자를 종료일로 설정한다
                    calendarData.EndDate = calendarData.SelectDate;
                    _endDayButton = clickButton;
                }
                else
                {
                    //선택일자를 시작일로 설정한다
                    calendarData.StartDate = calendarData.SelectDate;
                    // An earlier or equal click simply fills the empty start.
                    _startDayButton = clickButton;
                }
            }
            //종료일만 비어 있으면
            else if (calendarData.EndDate.Year == 1)
            {
                //시작일보다 이전이면
                if (calendarData.SelectDate < calendarData.StartDate)
                {
                    //시작일을 종료일로 설정한다
                    calendarData.EndDate = calendarData.StartDate;
                    // With only a start set, an earlier click swaps roles: the old start becomes
                    // the end. For example, start the 5th and a click on the 2nd gives 2nd to 5th.
                    _endDayButton = _startDayButton;

                    //선택일자를 시작일로 설정한다
                    calendarData.StartDate = calendarData.SelectDate;
                    _startDayButton = clickButton;
                }
                else
                {
                    //선택일자를 종료일로 설정한다
                    calendarData.EndDate = calendarData.SelectDate;
                    // A later or equal click fills the empty end.
                    _endDayButton = clickButton;
                }
            }
            else
            {
                //선택일자를 시작일로 설정하고 종료일을 비운다
                calendarData.StartDate = calendarData.SelectDate;
                // When both dates are already set, a click starts a new range from the clicked day
                // and clears the end.
                calendarData.EndDate = new DateTime(1, 1, 1);
                _startDayButton = clickButton;
                _endDayButton = null;
            }

            //화면에 없는 버튼이면 같은 날짜의 버튼으로 교체
            if (_startDayButton != null)
            {
                // After a month change the stored button can belong to the discarded grid, so it
                // is swapped for the on-grid button with the same DateTime; if the date is not
                // shown, the reference stays as it was.
                if (!ufgDayList.Children.Contains(_startDayButton))
                {
                    foreach (var i in ufgDayList.Children)
                    {
                        if (i.GetType() == typeof(CustomCalendarDayButton))
                        {
                            CustomCalendarDayButton _btn = i as CustomCalendarDayButton;
                            if (_btn.DateTime == _startDayButton.DateTime)
                            {
                                _startDayButton = _btn;
                                break;
                            }
                        }
                    }
                }
            }

            // Same replacement for the end button.
            if (_endDayButton != null)
            {
                if (!ufgDayList.Children.Contains(_endDayButton))
                {
                    foreach (var i in ufgDayList.Children)
                    {
                        if (i.GetType() == typeof(CustomCalendarDayButton))
                        {
                            CustomCalendarDayButton _btn = i as CustomCalendarDayButton;
                            if (_btn.DateTime == _endDayButton.DateTime)
                            {
                                _endDayButton = _btn;
                                break;
                            }
                        }
                    }
                }
            }

            //기존 선택영역 해제 및 선택영역 색상 표시
            foreach (var i in ufgDayList.Children)
            {
                // Clears every button's lines and fill before painting, so a previous range leaves
                // no colour behind.
                if (i.GetType() == typeof(CustomCalendarDayButton))
                {
                    CustomCalendarDayButton btn = i as CustomCalendarDayButton;
                    btn.bdStartDayLine.Background = Brushes.Transparent;
                    btn.bdEndDayLine.Background = Brushes.Transparent;
                    btn.btnDay.Background = Brushes.Transparent;

                    if (_startDayButton != null && _endDayButton != null)
                    {
                        // Strict comparisons fill only the days between the ends; the ends
                        // themselves are filled just below.
                        if ((_startDayButton.DateTime < btn.DateTime) && (btn.DateTime < _endDayButton.DateTime))
                            btn.btnDay.Background = (Brush)new BrushConverter().ConvertFromString(BETWEEN_DATE_COLOR_CODE);
                    }
                }
            }

            if (_startDayButton != null)
            {
                // The start gets its line and also the between fill, so a one-day range still
                // shows as selected.
                _startDayButton.bdStartDayLine.Background = (Brush)new BrushConverter().ConvertFromString(START_DATE_COLOR_CODE);
                _startDayButton.btnDay.Background = (Brush)new BrushConverter().ConvertFromString(BETWEEN_DATE_COLOR_CODE);
            }

            if (_endDayButton != null)
            {
                // The end is painted after the start, so if both point to one button it carries
                // both lines.
                _endDayButton.bdEndDayLine.Background = (Brush)new BrushConverter().ConvertFromString(END_DATE_COLOR_CODE);
                _endDayButton.btnDay.Background = (Brush)new BrushConverter().ConvertFromString(BETWEEN_DATE_COLOR_CODE);
            }

            //선택 일자 표시 갱신
            calendarData = calendarData;
        }


        /// <summary>
        /// Sets IsSearch before closing, which is how this path differs from the close button.
        /// </summary>
        private void SearchClose()
        {
            this.IsSearch = true;
            this.Close();
        }
    }
}
