/*
 * A WPF user control that shows a chosen date, or a start and end range, as text and opens a modal
 * date-selection window when its border is clicked. Bindable dependency properties hold the
 * selected date, the range ends, the selection mode and an optional command. One shared change
 * callback copies changed range ends into a private CustomCalendarData and rewrites the text
 * blocks. On click, the current values are copied into that same object and handed to the dialog;
 * after it closes they are read back into the properties, which refreshes the text through the
 * callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// CustomCalendar.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomCalendar : UserControl
    {
        /// <summary>
        /// Has no change callback, so switching this alone leaves the displayed text as it is until
        /// one of the date properties changes.
        /// </summary>
        public static readonly DependencyProperty IsMultiSelectModeProperty =
            DependencyProperty.Register("IsMultiSelectMode", typeof(bool), typeof(CustomCalendar));

        public bool IsMultiSelectMode
        {
            get { return (bool)GetValue(IsMultiSelectModeProperty); }
            set { SetValue(IsMultiSelectModeProperty, value); }
        }

        /// <summary>
        /// Defaults to Day; Month shortens the single-date text to year and month and is also
        /// passed to the dialog.
        /// </summary>
        public static readonly DependencyProperty CalendarSelectionModeProperty =
            DependencyProperty.Register("CalendarSelectionMode", typeof(CalendarSelectionMode), typeof(CustomCalendar),
                new FrameworkPropertyMetadata(CalendarSelectionMode.Day, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public CalendarSelectionMode CalendarSelectionMode
        {
            get { return (CalendarSelectionMode)GetValue(CalendarSelectionModeProperty); }
            set { SetValue(CalendarSelectionModeProperty, value); }
        }

        /// <summary>
        /// Only forwarded to the dialog's constructor; nothing in this control reads it otherwise.
        /// </summary>
        public static readonly DependencyProperty CalendarStartDateProperty =
            DependencyProperty.Register("CalendarStartDate", typeof(DateTime), typeof(CustomCalendar),
                new FrameworkPropertyMetadata(new DateTime(1, 1, 1), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DateTime CalendarStartDate
        {
            get { return (DateTime)GetValue(CalendarStartDateProperty); }
            set { SetValue(CalendarStartDateProperty, value); }
        }


        /// <summary>
        /// All three date properties share SelectedDateTimeChange, default to DateTime(1,1,1) and
        /// bind two-way by default, so values written back after the dialog reach bound sources.
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register("SelectedDateTime", typeof(DateTime), typeof(CustomCalendar),
                new FrameworkPropertyMetadata(new DateTime(1, 1, 1), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(SelectedDateTimeChange)));

        public DateTime SelectedDateTime
        {
            get { return (DateTime)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }

        public static readonly DependencyProperty StartDateTimeProperty =
            DependencyProperty.Register("StartDateTime", typeof(DateTime), typeof(CustomCalendar),
                new FrameworkPropertyMetadata(new DateTime(1, 1, 1), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(SelectedDateTimeChange)));

        public DateTime StartDateTime
        {
            get { return (DateTime)GetValue(StartDateTimeProperty); }
            set { SetValue(StartDateTimeProperty, value); }
        }

        public static readonly DependencyProperty EndDateTimeProperty =
            DependencyProperty.Register("EndDateTime", typeof(DateTime), typeof(CustomCalendar),
                new FrameworkPropertyMetadata(new DateTime(1, 1, 1), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(SelectedDateTimeChange)));

        public DateTime EndDateTime
        {
            get { return (DateTime)GetValue(EndDateTimeProperty); }
            set { SetValue(EndDateTimeProperty, value); }
        }
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CustomCalendar),
                new PropertyMetadata(new CornerRadius(), new PropertyChangedCallback(CornerRadiusChanged)));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Executed after the dialog closes, and only when the dialog reports IsSearch.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CustomCalendar));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// A null parameter is sent to the command as an empty string.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(string), typeof(CustomCalendar));

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
 
        /// <summary>
        /// Mirrors the property onto the element named border, so the rounding is applied there.
        /// </summary>
        private static void CornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomCalendar obj = d as CustomCalendar;

            if (e.NewValue != null)
                obj.border.CornerRadius = (CornerRadius)e.NewValue;
        }

        /// <summary>
        /// Runs for changes to SelectedDateTime, StartDateTime and EndDateTime and rebuilds the
        /// text from _calendarData rather than from the raw property values.
        /// </summary>
        private static void SelectedDateTimeChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomCalendar obj = d as CustomCalendar;
            // Year 1 is the unset sentinel: DateTime(1,1,1) is the default of every date property
            // here. Only the range end whose bound property changed is copied into _calendarData.
            if (e.Property == StartDateTimeProperty)
            {
                obj._calendarData.StartDate = obj.StartDateTime;
            }

            if (e.Property == EndDateTimeProperty)
            {
                obj._calendarData.EndDate = obj.EndDateTime;
            }

            // Range display: an end still in year 1 shows the "YYYY/MM/DD" placeholder. The
            // escaped slashes keep "/" literal whatever the culture's date separator is.
            if (obj.IsMultiSelectMode)
            {
                obj.txtTilde.Visibility = Visibility.Visible;
                obj.txtEndDate.Visibility = Visibility.Visible;

                obj.txtStartDate.Text = obj._calendarData.StartDate.Year == 1 ? "YYYY/MM/DD" : string.Format("{0:" + @"yyyy\/MM\/dd" + "}", obj._calendarData.StartDate);
                obj.txtEndDate.Text = obj._calendarData.EndDate.Year == 1 ? "YYYY/MM/DD" : string.Format("{0:" + @"yyyy\/MM\/dd" + "}", obj._calendarData.EndDate);
                return;
            }

            // Writing back the value the property already holds raises no further change callback,
            // because WPF skips the callback for equal values; the assignment's effect is syncing
            // _calendarData.SelectDate.
            obj.SelectedDateTime = obj._calendarData.SelectDate = obj.SelectedDateTime;

            obj.txtTilde.Visibility = Visibility.Collapsed;
            obj.txtEndDate.Visibility = Visibility.Collapsed;

            // In Month mode, years 1 and 1001 both show the placeholder; any other date shows only
            // year and month.
            if (obj.CalendarSelectionMode == CalendarSelectionMode.Month)
            {
                obj.txtStartDate.Text = obj._calendarData.SelectDate.Year == 1 || obj._calendarData.SelectDate.Year == 1001 ? "YYYY/MM/DD" : string.Format("{0:" + @"yyyy\/MM" + "}", obj._calendarData.SelectDate);
                return;
            }

            // In Day mode, an unset date (year 1 or 1001) shows an empty box instead of the
            // placeholder.
            obj.txtStartDate.Text =
                obj._calendarData.SelectDate.Year == 1 || obj._calendarData.SelectDate.Year == 1001 ? "" 
                : string.Format("{0:" + @"yyyy\/MM\/dd" + "}", obj._calendarData.SelectDate);
        }

        public CustomCalendar()
        {
            InitializeComponent();

            _calendarData = new CustomCalendarData();
        }

        /// <summary>
        /// Shared with the dialog, which receives this same instance and leaves its results in it.
        /// </summary>
        private CustomCalendarData _calendarData;

        /// <summary>
        /// A default year-1 date is replaced by year 1001 on load. The change from year 1 fires the
        /// callback, so the text is rendered once even if nothing was bound; year 1001 still
        /// displays as unset.
        /// </summary>
        private void customCalendar_Loaded(object sender, RoutedEventArgs e)
        {
            if (SelectedDateTime.Year > 1)
            {
                return;
            }

            SelectedDateTime = DateTime.Parse("1001-01-01");
        }


        /// <summary>
        /// Refreshes _calendarData from the current properties first, so the dialog starts from any
        /// values changed through bindings since the last pick.
        /// </summary>
        private void border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _calendarData.SelectDate = SelectedDateTime;
            _calendarData.StartDate = StartDateTime;
            _calendarData.EndDate = EndDateTime;

            CustomCalendarDateSelectionWindow datePickerWindow = new CustomCalendarDateSelectionWindow(_calendarData, IsMultiSelectMode, this.CalendarStartDate,
                this.CalendarSelectionMode);

            // Owner ends up as the last visible window in Application.Current.Windows other than
            // the dialog, so CenterOwner centres the dialog over that window.
            foreach (Window win in Application.Current.Windows)
            {
                if (win != datePickerWindow && win.IsVisible)
                    datePickerWindow.Owner = win;
            }


            datePickerWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Blocks until the dialog closes; the lines below then read what it left in
            // _calendarData.
            datePickerWindow.ShowDialog();

            // Each assignment that changes a value triggers SelectedDateTimeChange, which updates
            // the text and pushes the value to two-way bindings.
            SelectedDateTime = _calendarData.SelectDate;
            StartDateTime = _calendarData.StartDate;
            EndDateTime = _calendarData.EndDate;

            this.InvalidateVisual();

            // Command runs only when one is set and the dialog's IsSearch is true; otherwise the
            // pick just updates the properties.
            if (this.Command == null || datePickerWindow.IsSearch == false)
            {
                return;
            }

            this.Command.Execute(this.CommandParameter == null ? "" : this.CommandParameter);
        }
    }

    /// <summary>
    /// Mutable holder for the single date and the range ends, passed by reference between the
    /// control and the dialog.
    /// </summary>
    public class CustomCalendarData
    {
        public DateTime SelectDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public CustomCalendarData()
        {
        }
    }
}
