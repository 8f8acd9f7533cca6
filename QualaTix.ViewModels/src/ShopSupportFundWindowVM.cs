/*
 * Edits the shop support fund of the order held by the core singleton. The constructor copies the
 * current value into this view model. Button commands then change the local copy in steps of 100,
 * held between 0 and 10000. The copy is written back to the order only by the "Edit" command.
 */
using System.Windows.Threading;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.KtCallManager.Transport;
using QualaTix.Models;
using System.Windows;

namespace QualaTix.ViewModels
{
    public class ShopSupportFundWindowVM : BaseViewModel
    {
        private int _OrderShopSupportFund;
        /// <summary>
        /// 매장 지원금
        /// </summary>
        public int OrderShopSupportFund
        {
            get { return _OrderShopSupportFund; }
            set
            {
                // Only the upper bound is enforced here. For example, 9950 plus 100 gives 10050,
                // so 10000 is stored and the warning message is set.
                if (value > 10000)
                {
                    _OrderShopSupportFund = 10000;
                    ShopSupportFundMessage = "최대 1만원 까지만 가능합니다.";
                    OnPropertyChanged("OrderShopSupportFund");
                    return;
                }

                _OrderShopSupportFund = value;
                // An accepted value clears any warning left from an earlier clamp.
                ShopSupportFundMessage = string.Empty;
                OnPropertyChanged("OrderShopSupportFund");
            }
        }

        /// <summary>
        /// 비정상 입력 메시지.
        /// </summary>
        private string _ShopSupportFundMessage;
        public string ShopSupportFundMessage
        {
            get { return _ShopSupportFundMessage; }
            set
            {
                _ShopSupportFundMessage = value;
                OnPropertyChanged("ShopSupportFundMessage");
            }
        }

        private OrderInfo _EditOrderInfo;
        public OrderInfo EditOrderInfo
        {
            get { return _EditOrderInfo; }
            set
            {
                _EditOrderInfo = value;
                OnPropertyChanged("EditOrderInfo");
            }
        }

        public ShopSupportFundWindowVM() : base()
        {
            EditOrderInfo = BrideVexCore.Instance.EditingOrderInfo;
            // Assigning through the property setter means an out-of-range stored value is clamped
            // when the window opens.
            OrderShopSupportFund = BrideVexCore.Instance.EditingOrderInfo.OrderShopSupportFund;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "ShopSupportFundPlus100")
            {
                OrderShopSupportFund = OrderShopSupportFund + 100;
            }
            else if (obj == "ShopSupportFundMinus100")
            {
                // The lower bound is kept here instead. For example, 50 minus 100 would give -50,
                // so 0 is stored.
                OrderShopSupportFund = OrderShopSupportFund - 100 < 0 ? 0 : OrderShopSupportFund - 100;
            }
            else if (obj == "Cancel")
            {
                // Closes without writing back, so the order in the core keeps its previous fund.
                WindowClose();
            }
            else if (obj == "Edit")
            {
                // 값 넣고 닫아 ㄱ.
                QualaTix.Core.BrideVexCore.Instance.EditingOrderInfo.OrderShopSupportFund = OrderShopSupportFund;
                // Closes only after the local value has been copied into the core's editing order.
                WindowClose();
            }
        }
    }
}
