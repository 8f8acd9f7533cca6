using QualaTix.Models;
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// 메뉴 옵션 아이템
    /// </summary>
    public partial class MenuOptionItem : UserControl
    {
        // 메뉴 옵션
        public MenuOption MenuOption { get; set; }
        
        /// <summary>
        /// 메뉴 옵션 클릭 이벤트
        /// </summary>
        public event MenuOptionEventHandler OnMenuOptionClickEvent;

        public MenuOptionItem(MenuOption menuOption)
        {
            InitializeComponent();

            // 메뉴 옵션
            MenuOption = menuOption;

            txtName.Text = MenuOption.MenuOptionName;
            // Three format sections cover positive, negative and zero values. For example, 1500
            // shows as "+1,500원", -500 as "-500원" and 0 as "+0원". The zero section is needed
            // because "###" alone would print nothing for zero.
            txtPrice.Text = $"{MenuOption.MenuOptionPrice:+###,###원;-###,###원;+0원}";
        }

        #region Event
        /// <summary>
        /// 메뉴 옵션버튼 클릭 이벤트
        /// </summary>
        private void MenuOptionButton_Click(object sender, RoutedEventArgs e)
        {
            OnMenuOptionClickEvent?.Invoke(this, new MenuOptionEventArgs(MenuOption));
        }

        /// <summary>
        /// Button Unloaded
        /// </summary>
        private void Button_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears subscribers when the button unloads, so the group item stops receiving clicks
            // from it.
            OnMenuOptionClickEvent = null;
        }
        #endregion
    }
}
