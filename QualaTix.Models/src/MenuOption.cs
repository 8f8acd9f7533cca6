/*
 * A selectable menu option with a price and a count, where setting No raises a change notice.
 */
namespace QualaTix.Models
{
    public class MenuOption : NotifyPropertyChanged
    {
        public bool IsSeleted { get; set; }
        private int _No = 1;
        public int No
        {
            get { return _No; }
            set { _No = value; OnPropertyChanged(nameof(No)); }
        }
        public string MenuOptionSeq { get; set; }
        public string MenuOptionName { get; set; }
        public int MenuOptionPrice { get; set; }
        public int MenuOptionCount { get; set; } = 1;

        public MenuOption()
        {

        }

        /// <summary>
        /// Copies, by reflection, the value of each public property that has a public setter from
        /// menuOption onto the new instance, so IsSeleted and the count come along too.
        /// </summary>
        public MenuOption(MenuOption menuOption)
        {
            foreach (System.Reflection.PropertyInfo prop in typeof(MenuOption).GetProperties())
            {
                if (prop.GetSetMethod() != null)
                {
                    prop.SetValue(this, prop.GetValue(menuOption, null), null);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("{0}({1})", this.MenuOptionName, this.MenuOptionPrice);
        }

    }
}
