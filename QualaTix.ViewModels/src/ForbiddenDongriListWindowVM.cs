/*
 * Exposes the core's call-traffic data to the forbidden-area list view; the constructor copies the
 * core's reference once at creation, and later assignments raise a change notification for bound
 * controls.
 */
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class ForbiddenDongriListWindowVM : BaseViewModel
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

        public ForbiddenDongriListWindowVM()
        {
            DeliveryCallTrafficData = BrideVexCore.Instance.DeliveryCallTrafficData;
        }
        
    }
}
