/*
 * Edits the discount of a menu item in a dialog. The constructor starts from a new MenuInfo built
 * from the shared BrideVexCore.Instance.EditingMenuInfo, or from an empty MenuInfo when none is
 * set. ButtonAction steps the discount up or down by fixed amounts. Step buttons change only this
 * window's instance, and the result goes back to the shared slot only on "Edit".
 */
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class MenuDiscountWindowVM : BaseViewModel
    {
        private MenuInfo _EditMenuInfo;

        public MenuInfo EditMenuInfo
        {
            get
            {
                return _EditMenuInfo;
            }
            set
            {
                _EditMenuInfo = value;
                base.OnPropertyChanged("EditMenuInfo");
            }
        }

        public MenuDiscountWindowVM()
        {
            if (BrideVexCore.Instance.EditingMenuInfo == null)
            {
                EditMenuInfo = new MenuInfo();
            }
            else
            {
                EditMenuInfo = new MenuInfo(BrideVexCore.Instance.EditingMenuInfo);
            }
        }

        /// <summary>
        /// Each step branch returns at once, as do Cancel and unknown commands. That makes "Edit"
        /// the only command that falls through to the write-back and close at the end.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "Cancel")
            {
                WindowClose();
                return;
            }
            else if(obj == "Edit")
            {

            }
            else if (obj == "+100")
            {
                EditMenuInfo.Discount += 100;
                return;
            }
            else if (obj == "+1000")
            {
                EditMenuInfo.Discount += 1000;
                return;
            }
            else if (obj == "-100")
            {
                // Decrements never take the discount below zero. With Discount 50, 50 - 100 = -50
                // fails the check, so Discount becomes 0 instead.
                if ((EditMenuInfo.Discount - 100 >= 0))
                {
                    EditMenuInfo.Discount -= 100;
                }
                else
                {
                    EditMenuInfo.Discount = 0;
                }
                return;
            }
            else if (obj == "-1000")
            {
                if ((EditMenuInfo.Discount - 1000 >= 0))
                {
                    EditMenuInfo.Discount -= 1000;
                }
                else
                {
                    EditMenuInfo.Discount = 0;
                }
                return;
            }
            else
            {
                return;
            }

            BrideVexCore.Instance.EditingMenuInfo = EditMenuInfo;
            WindowClose();
        }
    }
}
