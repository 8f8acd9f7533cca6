/*
 * Edits the count of a menu item on a separate MenuInfo built from BrideVexCore.EditingMenuInfo,
 * or a fresh one when none is set, so "Cancel" leaves the core's value as it was. Plus and Minus
 * keep the window open, and "Edit" stores the edited object back into EditingMenuInfo before
 * closing.
 */
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class MenuCountSettingWindowVM : BaseViewModel
    {
        private MenuInfo _EditMenuInfo;

        public MenuInfo EditMenuInfo
        {
            get { return _EditMenuInfo; }
            set
            {
                _EditMenuInfo = value;

                OnPropertyChanged("EditMenuInfo");
            }
        }

        public MenuCountSettingWindowVM()
        {
            if(BrideVexCore.Instance.EditingMenuInfo == null)
            {
                EditMenuInfo = new MenuInfo();
            }
            else
            {
                EditMenuInfo = new MenuInfo(BrideVexCore.Instance.EditingMenuInfo);
            }
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);
            switch (obj)
            {
                case "Plus":
                    // Keeps the count at most 9999; pressing Plus at 9999 leaves it there.
                    if (EditMenuInfo.MenuCount < 9999)
                        EditMenuInfo.MenuCount++;
                    else
                        EditMenuInfo.MenuCount = 9999;
                    return;
                case "Minus":
                    // The count never drops below 1 through this button; at 1, Minus does nothing.
                    if (EditMenuInfo.MenuCount > 1)
                        EditMenuInfo.MenuCount--;
                    return;
                case "Edit":
                    BrideVexCore.Instance.EditingMenuInfo = EditMenuInfo;
                    break;
                case "Cancel":
                    break;
                default:
                    // Any other command is ignored and the window stays open.
                    return;
            }
            WindowClose();
        }
    }
}
