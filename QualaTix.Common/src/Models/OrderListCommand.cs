using QualaTix.Common;

namespace QualaTix.Models
{
    /// <summary>
    /// 監控 覽. 明細 或者 其他 功能時 需要用到的 訊息
    /// </summary>
    public class OrderListCommand
    {
        /// <summary>
        /// 是否 為 出餐廚房的自動出單功能 只做呈現 不執行資料庫動態
        /// </summary>
        public bool IsComboBoxAction { set; get; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public Common.OrderReceiveListCommandType Type { get; set; }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        public OrderInfo Order { get; set; }

        /// <summary>
        /// Sets the state of the order to command type.
        /// </summary>
        /// <param name="orderState">State of the order.</param>
        public void SetOrderStateToCommandType(OrderState orderState)
        {
            // States without a case here leave Type at its previous value, because there is no
            // default branch.
            switch (orderState)
            {
                // Apart from the cancel pair below, each state maps to the command type of the
                // same name. A new OrderState member needs its own case here to change Type.
                case OrderState.Reserve:
                    Type = OrderReceiveListCommandType.Reserve;
                    break;
                case OrderState.Self:
                    Type = OrderReceiveListCommandType.Self;
                    break;
                case OrderState.SelfComplete:
                    Type = OrderReceiveListCommandType.SelfComplete;
                    break;
                case OrderState.SelfCancel:
                    Type = OrderReceiveListCommandType.SelfCancel;
                    break;
                case OrderState.Wait:
                    Type = OrderReceiveListCommandType.Wait;
                    break;
                case OrderState.Receive:
                    Type = OrderReceiveListCommandType.Receive;
                    break;
                // Cancelling the order and cancelling the call both become Cancel.
                case OrderState.Cancel:
                case OrderState.OrderCancel:
                    Type = OrderReceiveListCommandType.Cancel;
                    break;
                // ChangeToReceive keeps its own type rather than folding into Receive.
                case OrderState.ChangeToReceive:
                    Type = OrderReceiveListCommandType.ChangeToReceive;
                    break;
                // TakeoutCancel is not grouped with the other cancels and maps to its own type.
                case OrderState.TakeoutCancel:
                    Type = OrderReceiveListCommandType.TakeoutCancel;
                    break;
            }
        }

        /// <summary>
        /// Sets the order information.
        /// </summary>
        /// <param name="orderInfo">The order information.</param>
        public void SetOrderInfo(object orderInfo)
        {
            // Any argument that is not an OrderInfo, including null, sets Order to null and
            // discards the previous order.
            Order = orderInfo as OrderInfo;
        }
    }
}
