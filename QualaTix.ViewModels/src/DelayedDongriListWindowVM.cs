/*
 * Exposes the core's call-traffic data to the delayed-area list view through a notifying property;
 * the constructor reads the core's value once, so the view shows what the core held at creation.
 */
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class DelayedDongriListWindowVM : BaseViewModel
    {
        private DeliveryCallTrafficData _DeliveryCallTrafficData;
        public DeliveryCallTrafficData DeliveryCallTrafficData
        {
            get { return _DeliveryCallTrafficData; }
            set
            {
                _DeliveryCallTrafficData = value;
                OnPropertyChanged("DeliveryCallTrafficData");
            }
        }
        public DelayedDongriListWindowVM()
        {
            DeliveryCallTrafficData = BrideVexCore.Instance.DeliveryCallTrafficData;
        }
    }
}
