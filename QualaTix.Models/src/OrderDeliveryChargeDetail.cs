/*
 * One delivery-charge line for an order: a base charge plus an extra charge with its type.
 */
namespace QualaTix.Models
{
    public class OrderDeliveryChargeDetail
    {
        public string DeliveryType { get; set; }
        public string DeliveryFieldName { get; set; }
        public int DeliveryCharge { get; set; }
        public int DeliveryExtraCharge { get; set; }
        public string DeliveryExtraChargeType { get; set; }
    }
}
