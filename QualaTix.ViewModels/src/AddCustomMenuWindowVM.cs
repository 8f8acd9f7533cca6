/*
 * Lets the user build an ad-hoc menu item by stepping a price up or down in steps of 100 or 1000,
 * then hands the result back through the shared BrideVexCore singleton's AddedMenuInfo slot. The
 * constructor clears that slot, so a caller reading it after the window closes finds null unless
 * "Add" was pressed. Price buttons return early and keep the window open, while "Add" and "Cancel"
 * fall through to WindowClose.
 */
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class AddCustomMenuWindowVM : BaseViewModel
    {
        private int _AddMenuPrice;

        public int AddMenuPrice
        {
            get { return _AddMenuPrice; }
            set
            {
                _AddMenuPrice = value;

                OnPropertyChanged("AddMenuPrice");
            }
        }

        private string _AddMenuName;

        public string AddMenuName
        {
            get { return _AddMenuName; }
            set
            {
                _AddMenuName = value;

                OnPropertyChanged("AddMenuName");
            }
        }

        public AddCustomMenuWindowVM()
        {
            BrideVexCore.Instance.AddedMenuInfo = null;
            AddMenuName = "임의 상품"; 
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            switch (obj)
            {
                case "+1000":
                    AddMenuPrice += 1000;
                    return;

                case "+100":
                    AddMenuPrice += 100;
                    return;

                case "-1000":
                    // Clamps at zero instead of going negative: at 500, "-1000" would give -500,
                    // so the price becomes 0.
                    if (AddMenuPrice - 1000 >= 0)
                        AddMenuPrice -= 1000;
                    else
                        AddMenuPrice = 0;
                    return;

                case "-100":
                    if (AddMenuPrice - 100 >= 0)
                        AddMenuPrice -= 100;
                    else
                        AddMenuPrice = 0;
                    return;
                case "Add":
                    // Snapshots the current name and price into a new MenuInfo for the caller to
                    // read after the window closes.
                    BrideVexCore.Instance.AddedMenuInfo = new MenuInfo { MenuName = AddMenuName, MenuPrice = AddMenuPrice };
                    break;

                case "Cancel":
                    BrideVexCore.Instance.AddedMenuInfo = null;
                    break;

                // Unrecognised commands return here, so they neither change the result nor close
                // the window.
                default:
                    return;
            }

            WindowClose();
        }
    }
}
