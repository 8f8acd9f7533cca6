/*
 * Fills a uniform grid with twelve month buttons, each labelled with its number and a Korean
 * suffix. Months after the current month are disabled when the selected year is this year. Months
 * before the start month are disabled when the selected year is the start year. A click turns the
 * button text back into a month number and raises MonthClick with it.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.CustomControl
{
    public partial class CustomCalendarSelectMonth : UserControl
    {
        #region Public Event Handler

        public event CustomCalendarEventHandler MonthClick;

        #endregion

        #region Constructor

        public CustomCalendarSelectMonth(DateTime calendarStartDate, DateTime selectedDateTime)
        {
            InitializeComponent();

            //1~12월 버튼
            for (int month = 1; month <= 12; month++)
            {
                CustomCalendarMonthButton customCalendarMonthButton = new CustomCalendarMonthButton();
                customCalendarMonthButton.Text = month.ToString() + "월";
                customCalendarMonthButton.Click += MonthButton_Click;

                //선택한 년도가 현재 년도이면 현재 달 이후의 달은 선택 불가(미래에는 선택불가)
                if (selectedDateTime.Year == DateTime.Now.Year)
                {
                    // For example, in March of the selected year, months 4 to 12 are disabled. If
                    // the start date is also this year, the next check can disable earlier months
                    // too.
                    if (DateTime.Now.Month < month) customCalendarMonthButton.IsEnabled = false;
                }

                //선택한 년도가 시작 년도이면 시작 달 이전의 달은 선택 불가
                if (selectedDateTime.Year == calendarStartDate.Year && month < calendarStartDate.Month)
                    customCalendarMonthButton.IsEnabled = false;

                ufgMonth.Children.Add(customCalendarMonthButton);
            }
        }

        #endregion

        #region Event Handler

        private void MonthButton_Click(object sender, RoutedEventArgs e)
        {
            // Stripping every non-digit turns "11월" into 11, so the label must contain no digits
            // besides the month.
            int month = Convert.ToInt32(Regex.Replace(((CustomCalendarMonthButton)sender).Text.ToString(), "[^0-9]", ""));

            if (MonthClick != null) MonthClick(this, new CustomCalendarEventArgs(month));
        }

        #endregion
    }
}
