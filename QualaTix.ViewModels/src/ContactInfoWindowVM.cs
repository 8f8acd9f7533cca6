/*
 * Backs a contact window whose one action, "SendCompanyMessage", opens the messaging view for the
 * shop's company and then closes this window; other commands go only to the base handler.
 */
using QualaTix.Core;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class ContactInfoWindowVM : BaseViewModel
    {
        public ContactInfoWindowVM()
        {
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
        }
    }
}
