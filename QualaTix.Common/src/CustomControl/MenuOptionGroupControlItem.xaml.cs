using QualaTix.Models;
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// 메뉴 옵션 그룹 아이템
    /// </summary>
    public partial class MenuOptionGroupControlItem : UserControl
    {
        // 메뉴 옵션 그룹
        public MenuOptionGroup MenuOptionGroup;

        /// <summary>
        /// 메뉴 옵션 그룹 수정 클릭 이벤트
        /// </summary>
        public event MenuOptionGroupEventHandler OnMenuOptionGroupEditClickEvent;

        /// <summary>
        /// 메뉴 옵션 클릭 이벤트
        /// </summary>
        public event MenuOptionEventHandler OnMenuOptionClickEvent;

        /// <summary>
        /// Builds one group's header and option buttons. A null group leaves the name and option
        /// list empty, but the edit button still follows isEditMode.
        /// </summary>
        public MenuOptionGroupControlItem(MenuOptionGroup menuOptionGroup, bool isEditMode)
        {
            InitializeComponent();

            // 메뉴 옵션 그룹
            MenuOptionGroup = menuOptionGroup;

            if (MenuOptionGroup != null)
            {
                txtOptionGroupName.Text = MenuOptionGroup.MenuOptionGroupName;

                // One MenuOptionItem is made per option, in list order. Each is wrapped in the
                // WrapPanel, which the header toggle shows or collapses.
                foreach (MenuOption menuOption in menuOptionGroup.MenuOption)
                {
                    MenuOptionItem MenuOptionItem = new MenuOptionItem(menuOption);
                    MenuOptionItem.OnMenuOptionClickEvent += Item_OnMenuOptionClickEvent;
                    wpMenuOptionList.Children.Add(MenuOptionItem);
                }
            }

            // Edit mode is read only here, at construction, so changing it later does not alter an
            // existing item.
            btnEditMenuOptionGroup.Visibility = isEditMode ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Event

        /// <summary>
        /// 메뉴 옵션 그룹 수정 버튼 클릭 이벤트
        /// </summary>
        private void EditMenuOptionGroup_Click(object sender, RoutedEventArgs e)
        {
            // Sends the group this item was built with, which may be null.
            OnMenuOptionGroupEditClickEvent?.Invoke(this, new MenuOptionGroupEventArgs(MenuOptionGroup));
        }

        /// <summary>
        /// 메뉴 옵션 그룹 아이템 클릭 이벤트
        /// </summary>
        private void Item_OnMenuOptionClickEvent(object sender, MenuOptionEventArgs e)
        {
            // Re-raises with this group item as sender. Listeners get the same MenuOption but not
            // the MenuOptionItem that was clicked.
            OnMenuOptionClickEvent?.Invoke(this, new MenuOptionEventArgs(e.MenuOption));
        }

        /// <summary>
        /// MenuOptionGroupControl Unloaded
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops every subscriber once the control leaves the tree, so the parent's handlers no
            // longer receive clicks from this item.
            OnMenuOptionGroupEditClickEvent = null;
            OnMenuOptionClickEvent = null;
        }
        #endregion
    }
}
