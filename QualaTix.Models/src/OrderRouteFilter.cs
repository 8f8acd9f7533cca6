/*
 * Holds three order-route toggles for Baemin, Yogiyo and other routes, each starting true and
 * raising PropertyChanged on every assignment.
 */
namespace QualaTix.Models
{
    public class OrderRouteFilter : NotifyPropertyChanged
    {
        private bool _IsBaemin = true;
        public bool IsBaemin
        {
            get { return _IsBaemin; }
            set
            {
                _IsBaemin = value;
                OnPropertyChanged("IsBaemin");
            }
        }
        private bool _IsYogiyo = true;
        public bool IsYogiyo
        {
            get { return _IsYogiyo; }
            set
            {
                _IsYogiyo = value;
                OnPropertyChanged("IsYogiyo");
            }
        }
        private bool _IsOther = true;
        public bool IsOther
        {
            get { return _IsOther; }
            set
            {
                _IsOther = value;
                OnPropertyChanged("IsOther");
            }
        }

        /// <summary>
        /// Assigns through the setters, so three change notifications fire even for toggles already
        /// at that value.
        /// </summary>
        public void AllFilterSet(bool value)
        {
            IsBaemin = value;
            IsYogiyo = value;
            IsOther = value;
        }

        /// <summary>
        /// True only when all three toggles are on; turning off any one, for example IsOther, gives
        /// false.
        /// </summary>
        public bool ShowAllFilter()
        {
            if (IsBaemin == true)
                return IsYogiyo == true && IsOther == true;
            return false;
        }
    }
}
