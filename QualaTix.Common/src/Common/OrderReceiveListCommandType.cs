/*
 * Collects the commands an order receive list can carry out into one enum, so handlers can switch
 * on a single value.
 */
namespace QualaTix.Common
{
    public enum OrderReceiveListCommandType
    {
        /// <summary>
        /// This is the zero and default value, meaning no command.
        /// </summary>
        None,
        Cancel,
        Reserve,
        Receive,
        ReReceive,
        Complete,
        TakeoutComplete,
        FoodOut,
        FoodOutCancel,
        Rider,
        Self,
        SelfComplete,
        SelfCancel,
        TakeoutCancel,
        Wait,
        ChangeToReceive,
        ItemSelect,
        StateRightClick,
        PrintOrderReceipt,
        BoxDetail,
        CallOrderStateChange,
        GroupOrderReceive,
        OrderListContentCopy
    }
}
