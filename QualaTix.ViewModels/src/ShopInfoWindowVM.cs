/*
 * Handles button bar commands for the shop info window, either opening messages for the shop's
 * company or opening the card charge window.
 */
using QualaTix.Assist;

namespace QualaTix.ViewModels
{
    public class ShopInfoWindowVM : BaseViewModel
    {
        public ShopInfoWindowVM()
        {
        }

        // 버튼바 클릭 이벤트
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);
            if (obj == "SendCompanyMessage")
            {
                RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(MessageMainVM), ShopInfo.CompanyIdx);
            }
            // 신규 충전창
            else if (obj == "CashChargeMethodCard")
            {
                WindowManager.RequestShowWindow(typeof(CashChargeMethodCardWindowVM), typeof(MainWindowVM), true);
            }

            // This runs after every button, recognised or not, so the window always closes.
            WindowClose();
        }
    }
}
