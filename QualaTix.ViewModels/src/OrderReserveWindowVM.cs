/*
 * Lets the user pick a reservation time for the order held in
 * BrideVexCore.Instance.EditingOrderInfo, which is taken at construction. Each hour or minute
 * change, whether typed or from a quick button, goes through a property setter that calls
 * DateTimeCheck. That check rebuilds ReserveDateTime, moves past early-morning times to tomorrow,
 * and sets ReserveMessage and IsEnabledButton. On "Reserve", the chosen date and time are written
 * to the order, which is either handed back through EditingOrderInfo or saved in the reserved
 * state, and the window closes.
 */
using System;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class OrderReserveWindowVM : BaseViewModel
    {
        private int _ReserveHour;
        /// <summary>
        /// Values above 23 are clamped to 23, lower values are stored as given, and every set
        /// re-runs DateTimeCheck.
        /// </summary>
        public int ReserveHour
        {
            get
            {
                return _ReserveHour;
            }
            set
            {
                if (23 < value)
                {
                    _ReserveHour = 23;
                }
                else
                {
                    _ReserveHour = value;
                }
                OnPropertyChanged("ReserveHour");
                DateTimeCheck();
            }
        }

        private int _ReserveMinute;
        /// <summary>
        /// Clamped at 59 in the same way that ReserveHour is clamped at 23.
        /// </summary>
        public int ReserveMinute
        {
            get
            {
                return _ReserveMinute;
            }
            set
            {
                if (59 < value)
                {
                    _ReserveMinute = 59;
                }
                else
                {
                    _ReserveMinute = value;
                }
                OnPropertyChanged("ReserveMinute");
                DateTimeCheck();
            }
        }

        private string _ReserveMessage;
        public string ReserveMessage
        {
            get
            {
                return _ReserveMessage;
            }
            set
            {
                _ReserveMessage = value;
                OnPropertyChanged("ReserveMessage");
            }
        }

        private DateTime _ReserveDateTime;
        /// <summary>
        /// The date part is today, or tomorrow when DateTimeCheck moved a past early-morning time
        /// forward. Reserve takes only its date from here.
        /// </summary>
        public DateTime ReserveDateTime
        {
            get
            {
                return _ReserveDateTime;
            }
            set
            {
                _ReserveDateTime = value;
                OnPropertyChanged("ReserveDateTime");
            }
        }

        private bool _IsEnabledButton;
        /// <summary>
        /// Cleared only by DateTimeCheck, when the picked time is already past and at or after
        /// 05:00.
        /// </summary>
        public bool IsEnabledButton
        {
            get
            {
                return _IsEnabledButton;
            }
            set
            {
                _IsEnabledButton = value;
                OnPropertyChanged("IsEnabledButton");
            }
        }

        /// <summary>
        /// The order being reserved, kept here because the constructor clears the shared slot.
        /// </summary>
        private OrderInfo _reserveOrderInfo;

        public OrderReserveWindowVM() : base()
        {
            IsEnabledButton = true;

            _reserveOrderInfo = BrideVexCore.Instance.EditingOrderInfo;
            // Only Reserve hands a new order back; closing the window any other way is a cancel.
            BrideVexCore.Instance.EditingOrderInfo = null;

            // The hour is set first, so its check runs with the minute still at 0. The minute set
            // then checks again with both values, and that second check decides the final message
            // and button state.
            ReserveHour = DateTime.Now.AddMinutes(5).Hour;
            ReserveMinute = DateTime.Now.AddMinutes(5).Minute;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == null) return;

            switch (obj)
            {
                case "5Min":
                    ReserveHour = DateTime.Now.AddMinutes(5).Hour;
                    ReserveMinute = DateTime.Now.AddMinutes(5).Minute;
                    break;

                case "10Min":
                    ReserveHour = DateTime.Now.AddMinutes(10).Hour;
                    ReserveMinute = DateTime.Now.AddMinutes(10).Minute;
                    break;

                case "15Min":
                    ReserveHour = DateTime.Now.AddMinutes(15).Hour;
                    ReserveMinute = DateTime.Now.AddMinutes(15).Minute;
                    break;

                case "Cancel":
                    BrideVexCore.Instance.EditingOrderInfo = null;
                    WindowClose();
                    break;

                case "Reserve":
                    // Seconds are dropped. The date comes from ReserveDateTime, so a time moved to
                    // tomorrow keeps tomorrow's date.
                    _reserveOrderInfo.OrderReserveDatetime = new DateTime(ReserveDateTime.Year, ReserveDateTime.Month, ReserveDateTime.Day, ReserveHour, ReserveMinute, 0);
                    // An order with no OrderIdx is handed back to the caller through
                    // EditingOrderInfo instead of being saved with EditOrderState.
                    if (string.IsNullOrEmpty(_reserveOrderInfo.OrderIdx))
                    {
                        BrideVexCore.Instance.EditingOrderInfo = _reserveOrderInfo;

                        WindowClose();
                        return;
                    }

                    BrideVexCore.Instance.EditOrderState(_reserveOrderInfo, OrderState.Reserve);

                    WindowClose();
                    break;

                case "HoursUp":
                    // 한시간 증가
                    {
                        // Only the hour and minute are kept, so stepping past midnight wraps. From
                        // 23:30 this gives 00:30, which DateTimeCheck then treats as a past
                        // early-morning time and moves to tomorrow.
                        ReserveHour = ReserveDateTime.AddHours(1).Hour;
                        ReserveMinute = ReserveDateTime.AddHours(1).Minute;
                    }
                    break;

                case "HoursDown":
                    // 시간 뒤로 보내기
                    {
                        ReserveHour = ReserveDateTime.AddHours(-1).Hour;
                        ReserveMinute = ReserveDateTime.AddHours(-1).Minute;
                    }
                    break;

                case "MinutesUp":
                    //분 증가
                    {
                        ReserveHour = ReserveDateTime.AddMinutes(1).Hour;
                        ReserveMinute = ReserveDateTime.AddMinutes(1).Minute;
                    }
                    break;

                case "MinutesDown":
                    {
                        // Stepping back past midnight wraps the same way, so 00:00 becomes 23:59.
                        ReserveHour = ReserveDateTime.AddMinutes(-1).Hour;
                        ReserveMinute = ReserveDateTime.AddMinutes(-1).Minute;
                    }
                    break;
            }

        }

        private void DateTimeCheck()
        {

            // Starts from today's date at the chosen hour and minute, ignoring any earlier move to
            // tomorrow.
            ReserveDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, ReserveHour, ReserveMinute, 0);

            if (ReserveDateTime < DateTime.Now)
            {
                // Past times before 05:00 are taken as tomorrow morning. At 22:00, picking 03:10
                // yields tomorrow at 03:10 and keeps the button enabled.
                if (ReserveDateTime.Hour < 5)
                {
                    ReserveMessage = $"이미 지나간 시간이므로 내일 날짜로 예약됩니다.";
                    ReserveDateTime = ReserveDateTime.AddDays(1);
                    IsEnabledButton = true;

                    return;
                }

                // Past times from 05:00 onward are rejected. At 22:00, picking 21:00 disables the
                // button and shows the allowed window, from now until 05:00 the next day.
                ReserveMessage = $"예약 가능한 시간이 아닙니다. (현재 시간부터 다음날 05:00 이전까지 예약 가능)";
                IsEnabledButton = false;
                return;
            }

            // The time is still ahead today, so any earlier warning is cleared.
            ReserveMessage = string.Empty;
            IsEnabledButton = true;
        }


    }
}
