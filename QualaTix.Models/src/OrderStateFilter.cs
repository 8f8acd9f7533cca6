/*
 * Holds the order-list state filter: eight toggles, one per order state, each starting true, plus
 * a display count string for each state and one for all orders. Every setter raises
 * PropertyChanged with its property name, so bound check boxes and badges update on each
 * assignment. Count setters take integer text and cap anything above 999 to "999+" for display.
 * AllFilterSet switches all eight toggles together, and CheckAllTrue and ShowAllFilter both report
 * whether all eight are on.
 */
using System;

namespace QualaTix.Models
{
    public class OrderStateFilter : NotifyPropertyChanged
    {
        /// <summary>
        /// All toggles start true, so a new filter shows every state and both all-on checks return
        /// true.
        /// </summary>
        private bool _IsWait = true;
        public bool IsWait
        {
            get { return _IsWait; }
            set
            {
                _IsWait = value;
                OnPropertyChanged("IsWait");
            }
        }
        private bool _IsReceive = true;
        public bool IsReceive
        {
            get { return _IsReceive; }
            set
            {
                _IsReceive = value;
                OnPropertyChanged("IsReceive");
            }
        }
        private bool _IsCall = true;
        public bool IsCall
        {
            get { return _IsCall; }
            set
            {
                _IsCall = value;
                OnPropertyChanged("IsCall");
            }
        }
        private bool _IsPickup = true;
        public bool IsPickup
        {
            get { return _IsPickup; }
            set
            {
                _IsPickup = value;
                OnPropertyChanged("IsPickup");
            }
        }
        private bool _IsTakeout = true;
        public bool IsTakeout
        {
            get { return _IsTakeout; }
            set
            {
                _IsTakeout = value;
                OnPropertyChanged("IsTakeout");
            }
        }
        private bool _IsSelf = true;
        public bool IsSelf
        {
            get { return _IsSelf; }
            set
            {
                _IsSelf = value;
                OnPropertyChanged("IsSelf");
            }
        }
        private bool _IsComplete = true;
        public bool IsComplete
        {
            get { return _IsComplete; }
            set
            {
                _IsComplete = value;
                OnPropertyChanged("IsComplete");
            }
        }
        private bool _IsCancel = true;
        public bool IsCancel
        {
            get { return _IsCancel; }
            set
            {
                _IsCancel = value;
                OnPropertyChanged("IsCancel");
            }
        }
        /// <summary>
        /// Counts are stored as display text and start at "0"; the all-orders count has no matching
        /// toggle.
        /// </summary>
        private string _AllCount = "0";
        public string AllCount
        {
            get { return _AllCount; }
            set
            {
                // Parses the value with Convert.ToInt32 before storing it: "1000" becomes "999+",
                // "999" and "-5" are stored as given, null parses as 0 and is stored as null, and
                // non-numeric text such as "999+" itself throws FormatException before the field
                // changes, so a capped value can't be assigned back. The same rule holds for every
                // count property below.
                _AllCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("AllCount");
            }
        }
        private string _WaitCount = "0";
        public string WaitCount
        {
            get { return _WaitCount; }
            set
            {
                _WaitCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("WaitCount");
            }
        }
        private string _ReceiveCount = "0";
        public string ReceiveCount
        {
            get { return _ReceiveCount; }
            set
            {
                _ReceiveCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("ReceiveCount");
            }
        }
        private string _CallCount = "0";
        public string CallCount
        {
            get { return _CallCount; }
            set
            {
                _CallCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("CallCount");
            }
        }
        private string _PickupCount = "0";
        public string PickupCount
        {
            get { return _PickupCount; }
            set
            {
                _PickupCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("PickupCount");
            }
        }
        private string _TakeoutCount = "0";
        public string TakeoutCount
        {
            get { return _TakeoutCount; }
            set
            {
                _TakeoutCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("TakeoutCount");
            }
        }
        private string _SelfCount = "0";
        public string SelfCount
        {
            get { return _SelfCount; }
            set
            {
                _SelfCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("SelfCount");
            }
        }
        private string _CompleteCount = "0";
        public string CompleteCount
        {
            get { return _CompleteCount; }
            set
            {
                _CompleteCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("CompleteCount");
            }
        }
        private string _CancelCount = "0";
        public string CancelCount
        {
            get { return _CancelCount; }
            set
            {
                _CancelCount = Convert.ToInt32(value) > 999 ? "999+" : value;
                OnPropertyChanged("CancelCount");
            }
        }

        /// <summary>
        /// Returns true only when all eight toggles are on; IsWait is tested first and a false
        /// there ends the check at once. It gives the same result as ShowAllFilter.
        /// </summary>
        public bool CheckAllTrue()
        {
            if (IsWait == true)
                return IsReceive == true && IsCall == true && IsPickup == true &&
                       IsTakeout == true && IsSelf == true && IsComplete == true && IsCancel == true;
            return false;
        }

        /// <summary>
        /// Assigns through the public setters, so eight PropertyChanged events fire in order, one
        /// per toggle, even for toggles already at that value.
        /// </summary>
        public void AllFilterSet(bool value)
        {
            IsWait = value;
            IsReceive = value;
            IsCall = value;
            IsPickup = value;
            IsTakeout = value;
            IsSelf = value;
            IsComplete = value;
            IsCancel = value;
        }

        /// <summary>
        /// True only when every state toggle is on; for example, all on except IsCancel gives
        /// false.
        /// </summary>
        public bool ShowAllFilter()
        {
            if (IsWait == true)
                return IsReceive == true && IsCall == true && IsPickup == true && IsTakeout == true &&
                       IsSelf == true && IsComplete == true && IsCancel == true;
            return false;
        }
    }
}
