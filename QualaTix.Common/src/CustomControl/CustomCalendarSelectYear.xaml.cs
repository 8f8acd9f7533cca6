/*
 * Lists one 100-pixel-high button for each year from the start date's year through the current
 * year, each labelled with a Korean suffix. If the start year is later than the current year, no
 * buttons are created. A click parses the year back from the button text and raises YearClick with
 * it.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.CustomControl
{
    public partial class CustomCalendarSelectYear : UserControl
    {
        #region Public Event Handler

        public event CustomCalendarEventHandler YearClick;

        #endregion

        #region Constructor

        public CustomCalendarSelectYear(DateTime calendarStartDate)
        {
            InitializeComponent();

            //년도 버튼 생성
            int currentYear = DateTime.Now.Year;
            int calendarStartYear = calendarStartDate.Year;

            for (int year = calendarStartYear; year <= currentYear; year++)
            {
                CustomCalendarYearButton customCalendarYearButton = new CustomCalendarYearButton();
                customCalendarYearButton.Height = 100;
                customCalendarYearButton.Text = year.ToString() + "년";
                customCalendarYearButton.Click += YearButton_Click;
                ufgYear.Children.Add(customCalendarYearButton);
            }

            // Requesting the largest possible offset scrolls the list to its end, where the latest
            // year sits.
            svMain.ScrollToVerticalOffset(Double.MaxValue);
        }

        #endregion

        #region Event Handler

        private void YearButton_Click(object sender, RoutedEventArgs e)
        {
            // Removing non-digits turns "2023년" into 2023 before conversion.
            int year = Convert.ToInt32(Regex.Replace(((CustomCalendarYearButton)sender).Text.ToString(), "[^0-9]", ""));

            if (YearClick != null) YearClick(this, new CustomCalendarEventArgs(year));
        }
        #endregion
    }
}
