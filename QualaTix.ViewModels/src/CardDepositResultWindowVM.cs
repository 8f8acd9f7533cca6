/*
 * Shows the result of a card deposit taken from the shared core instance and routes the window's
 * buttons. One opens messaging for the shop's company, one starts the card deposit flow again, and
 * one just closes the window.
 */
using System.Threading.Tasks;

using QualaTix.Core;
using QualaTix.Models;
using QualaTix.Common;

namespace QualaTix.ViewModels
{
    public class CardDepositResultWindowVM : BaseViewModel
    {
        CardDepositResponse _CardDepositResponse;
        public CardDepositResponse CardDepositResponse
        {
            get { return _CardDepositResponse; }
            set { _CardDepositResponse = value; OnPropertyChanged("CardDepositResponse"); }
        }

        public CardDepositResultWindowVM()
        {
            // The response is read once at construction. It is not re-read later, so the window
            // keeps this snapshot.
            CardDepositResponse = BrideVexCore.Instance.CardDepositResponse;

            RequestMainWindowVM.RequestMainWindowVMPropertyChange(this);
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "SendCompanyMessage")
            {
                RequestMainWindowVM.RequestSelectedShowViewModel
                    (
                        this,
                        typeof(MessageMainVM),
                        ShopInfo.CompanyIdx
                    );

                WindowClose();
            }

            if (obj == "ReCashChargeMethodCard")
            {
                // The deposit window is requested on a background task, so this window closes
                // without waiting for that request to finish.
                Task.Factory.StartNew(() =>
                {
                    RequestMainWindowVM.RequestShowCardDeposit(this);
                });

                WindowClose();
            }

            if (obj == "Close")
            {
                WindowClose();
            }
        }
    }
}
