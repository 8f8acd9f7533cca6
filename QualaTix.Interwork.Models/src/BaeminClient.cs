/*
 * Declares the enums for Baemin payment method, order status, delivery status and
 * initialize/finalize result codes, plus the delegate types for disconnect, new-delivery and
 * status-change events. In both result enums S_OK is zero and the failure codes are nonzero. Only
 * the new-delivery handler returns bool, so a subscriber hands a value back to whoever raises it.
 */
using System.IO.Ports;
namespace QualaTix.Interwork.Models
{
    public enum BaeminPaymentType : int
    {
        PT_PREPAYED = 0,
        PT_MEET_CARD = 1,
        PT_MEET_CASH = 2
    };

    public enum BaeminOrderStatus : int
    {
        OS_NEW = 0,
        OS_RECEIPT = 1,
        OS_COMPLETED = 2,
        OS_CANCELED = 3
    };

    public enum BaeminDeliveryStatus : int
    {
        DS_RIDER_ASSIGNED = 0,
        DS_PICKUP_COMPLETED = 1,
        DS_DELIVERY_COMPLETED = 2
    };

    public enum BaeminInitializeResult : int
    {
        S_OK = 0,
        ERR_CONNECTION_FAILED = -1,
        ERR_UNKNOWN_HOST = 500,
        ERR_UNAUTHENTICATED = 401
    };
    public enum BaeminFinalizeResult : int
    {
        S_OK = 0,
        ERR_CONNECTION_FAILED = -1
    };
    public delegate void BaeminDisconnectedEventHandler(object sender);
    public delegate bool BaeminNewDeliveryEventHandler(object sender, BaeminNewDeliveryEventArgs e);
    public delegate void BaeminStatusChangedEventHandler(object sender, BaeminStatusChangedEventArgs e);
}
