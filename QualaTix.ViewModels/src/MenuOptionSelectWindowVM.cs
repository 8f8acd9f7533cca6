/*
 * Validates a customer's option choices for a menu item and hands the item back with its chosen
 * options. The constructor builds its own MenuInfo from the shared
 * BrideVexCore.Instance.EditingMenuInfo and then sets the shared slot to null. The slot holds a
 * value again only after AddOption passes every group rule and stores this instance there before
 * closing the window. If any rule fails, the window shows a message through OptionAddMessage and
 * stays open.
 */
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class MenuOptionSelectWindowVM : BaseViewModel
    {
        private string _OptionAddMessage;
        private MenuInfo _EditingMenuInfo;

        public string OptionAddMessage
        {
            get
            {
                return _OptionAddMessage;
            }
            set
            {
                _OptionAddMessage = value;
                base.OnPropertyChanged("OptionAddMessage");
            }
        }

        public MenuInfo EditingMenuInfo
        {
            get
            {
                return _EditingMenuInfo;
            }
            set
            {
                _EditingMenuInfo = value;
                base.OnPropertyChanged("EditingMenuInfo");
            }
        }

        public MenuOptionSelectWindowVM()
        {
            EditingMenuInfo = new MenuInfo(BrideVexCore.Instance.EditingMenuInfo);
            BrideVexCore.Instance.EditingMenuInfo = null;
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if(obj == "AddOption")
            {
                // This flag is set by any failed rule, not only by a missing required choice.
                var isOptionEmpty = false;
                // Each group is counted first, then its selected options are appended as new
                // MenuOption instances, and only after that are its rules checked. A failing group
                // may therefore already have added entries, which the clear below removes.
                foreach (MenuOptionGroup group in EditingMenuInfo.ShopMenuOptionGroup)
                {
                    var index = 0;

                    foreach(MenuOption child in group.MenuOption)
                    {
                        if (child.IsSeleted)
                        {
                            index++;
                        }
                    }

                    if (index > 0)
                    {
                        foreach (MenuOption child in group.MenuOption)
                        {
                            if (child.IsSeleted)
                            {
                                EditingMenuInfo.SelectedMenuOption.Add(new MenuOption(child));
                            }
                        }
                    }

                    // Rules run in this order: required, single choice, minimum, maximum. The
                    // first rule that fails sets a message naming the group and breaks out of the
                    // loop, so later groups are never checked. For example, MinYn with MinCount 2
                    // and one selected option gives index 1 < 2, which fails.
                    if (group.MenuOptionGroupRequireYn)
                    {
                        if (index < 1)
                        {
                            OptionAddMessage = string.Format(@"{0}(은)는 필수로 선택해야 합니다.", group.MenuOptionGroupName);
                            isOptionEmpty = true;
                            break;
                        }
                    }

                    if (group.MenuOptionGroupSelectOneYn)
                    {
                        if (index > 1)
                        {
                            OptionAddMessage = string.Format(@"{0}(은)는 한 개만 선택해야 합니다.", group.MenuOptionGroupName);
                            isOptionEmpty = true;
                            break;
                        }
                    }

                    if (group.MenuOptionGroupMinYn)
                    {
                        if (index < group.MenuOptionGroupMinCount)
                        {
                            OptionAddMessage = string.Format(@"{0}(은)는 {1}개 이상 선택해야 합니다.", group.MenuOptionGroupName, group.MenuOptionGroupMinCount);
                            isOptionEmpty = true;
                            break;
                        }
                    }

                    if (group.MenuOptionGroupMaxYn)
                    {
                        if (index > group.MenuOptionGroupMaxCount)
                        {
                            OptionAddMessage = string.Format(@"{0}(은)는 {1}개 까지만 선택 가능 합니다.", group.MenuOptionGroupName, group.MenuOptionGroupMaxCount);
                            isOptionEmpty = true;
                            break;
                        }
                    }
                }

                // On failure the whole SelectedMenuOption list is cleared, including options added
                // for groups that had passed, so the list is empty after any failed attempt.
                if (isOptionEmpty)
                {
                    EditingMenuInfo.SelectedMenuOption.Clear();
                    return;
                }

                BrideVexCore.Instance.EditingMenuInfo = EditingMenuInfo;
                WindowClose();
            }
        }
    }
}
