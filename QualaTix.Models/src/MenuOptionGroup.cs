/*
 * A group of menu options with selection rules (required, single choice, minimum and maximum
 * counts) and totals over the options marked selected. SelectedOptionCount and SelectedOptionPrice
 * walk the MenuOption collection each time they are read, so they need no stored state. The copy
 * constructor clones the option list item by item while sharing other reference values, including
 * MenuInfo.
 */
using System;
using System.Collections.ObjectModel;

namespace QualaTix.Models
{
    public class MenuOptionGroup
    {
        public MenuInfo MenuInfo { get; set; }
        public string MenuOptionGroupSeq { get; set; }
        public string MenuOptionGroupName { get; set; }
        public bool MenuOptionGroupRequireYn { get; set; }
        public bool MenuOptionGroupSelectOneYn { get; set; }
        public bool MenuOptionGroupMinYn { get; set; }
        public int MenuOptionGroupMinCount { get; set; }
        public bool MenuOptionGroupMaxYn { get; set; }
        public int MenuOptionGroupMaxCount { get; set; }
        public ObservableCollection<MenuOption> MenuOption { get; set; }

        /// <summary>
        /// Counts options whose IsSeleted is true, and throws if MenuOption has been set to null.
        /// </summary>
        public int SelectedOptionCount
        {
            get
            {
                int result = 0;
                foreach (MenuOption menuOption in this.MenuOption)
                {
                    if (menuOption.IsSeleted)
                        result++;
                };

                return result;
            }
        }

        /// <summary>
        /// Sums MenuOptionPrice over selected options only, ignoring MenuOptionCount; for example,
        /// selected options priced 500 and 1000 with an unselected 300 give 1500.
        /// </summary>
        public int SelectedOptionPrice
        {
            get
            {
                int result = 0;
                foreach (MenuOption menuOption in this.MenuOption)
                {
                    if (menuOption.IsSeleted)
                        result += menuOption.MenuOptionPrice;
                };

                return result;
            }
        }

        public MenuOptionGroup()
        {
            this.MenuOption = new ObservableCollection<MenuOption>();
        }

        public MenuOptionGroup(MenuOptionGroup menuOptionGroup)
        {
            foreach (System.Reflection.PropertyInfo prop in typeof(MenuOptionGroup).GetProperties())
            {
                if (prop.GetSetMethod() != null)
                {
                    Type propType = prop.PropertyType;
                    // Matches any ObservableCollection by its generic type name, then copies only
                    // when the element type is MenuOption; a collection of any other element type
                    // is left unset on the copy.
                    if (propType.Name == "ObservableCollection`1")
                    {
                        Type childModelType = propType.GetGenericArguments()[0];
                        if (childModelType != null && childModelType == typeof(MenuOption))
                        {
                            ObservableCollection<MenuOption> originCollectionMenuOptions = (ObservableCollection<MenuOption>)prop.GetValue(menuOptionGroup, null);
                            ObservableCollection<MenuOption> copyCollectionMenuOptions = new ObservableCollection<MenuOption>();
                            foreach (MenuOption menuOption in originCollectionMenuOptions)
                            {
                                // Each option gets its own copy, so selecting options in the new
                                // group does not change the original.
                                copyCollectionMenuOptions.Add(new MenuOption(menuOption));
                            }
                            prop.SetValue(this, copyCollectionMenuOptions, null);
                        }
                    }
                    else
                    {
                        // Other values, such as MenuInfo, are assigned as the same reference.
                        prop.SetValue(this, prop.GetValue(menuOptionGroup, null), null);
                    }
                }
            }
        }

        public override string ToString()
        {
            return string.Format("{0} ({1}, {2})", this.MenuOptionGroupName, this.MenuOptionGroupRequireYn ? "필수" : "선택",
                this.MenuOptionGroupSelectOneYn ? "한 개" : string.Format("{0}~{1}개", this.MenuOptionGroupMinCount, this.MenuOptionGroupMaxCount));
        }
    }
}
