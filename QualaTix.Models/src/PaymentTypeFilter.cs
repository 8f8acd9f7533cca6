/*
 * Holds four payment-type toggles (cash, card, advance, variety), each starting true and raising
 * PropertyChanged whenever assigned, so bound check boxes track them.
 */
namespace QualaTix.Models
{
    public class PaymentTypeFilter : NotifyPropertyChanged
    {
        private bool _IsCash = true;
        public bool IsCash
        {
            get { return _IsCash; }
            set
            {
                _IsCash = value;
                OnPropertyChanged("IsCash");
            }
        }
        private bool _IsCard = true;
        public bool IsCard
        {
            get { return _IsCard; }
            set
            {
                _IsCard = value;
                OnPropertyChanged("IsCard");
            }
        }
        private bool _IsAdvance = true;
        public bool IsAdvance
        {
            get { return _IsAdvance; }
            set
            {
                _IsAdvance = value;
                OnPropertyChanged("IsAdvance");
            }
        }
        private bool _IsVariety = true;
        public bool IsVariety
        {
            get { return _IsVariety; }
            set
            {
                _IsVariety = value;
                OnPropertyChanged("IsVariety");
            }
        }

        /// <summary>
        /// Uses the setters, so four notifications fire even when a toggle already held the value.
        /// </summary>
        public void AllFilterSet(bool value)
        {
            IsCash = value;
            IsCard = value;
            IsAdvance = value;
            IsVariety = value;
        }

        /// <summary>
        /// Reports whether the filter is wide open: true only when all four toggles are on; IsCash
        /// false returns false without reading the rest.
        /// </summary>
        public bool ShowAllFilter()
        {
            if (IsCash == true)
                return IsCard == true && IsAdvance == true && IsVariety == true;
            return false;
        }
    }
}
