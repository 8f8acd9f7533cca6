/*
 * Renders one menu as a clickable tile showing its name, its formatted price, an option marker
 * when option groups exist, and an edit button only in edit mode. Clicking the tile or the edit
 * button raises OnMenuClickEvent or OnEditMenuEvent with the tile's MenuInfo, which MenuControl
 * forwards to its commands. Both events are cleared when the tile unloads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QualaTix.Models;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// MenuControlItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MenuControlItem : UserControl
    {
        public event MenuEventHandler OnMenuClickEvent;
        public event MenuEventHandler OnEditMenuEvent;

        /// <summary>
        /// Has no change callback, so the edit button's visibility reflects only the value passed
        /// to the constructor.
        /// </summary>
        public static readonly DependencyProperty IsEditModeProperty = DependencyProperty.Register("IsEditMode", typeof(bool), typeof(MenuControlItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public bool IsEditMode
        {
            get => (bool)GetValue(IsEditModeProperty);
            set => SetValue(IsEditModeProperty, value);
        }



        public static readonly DependencyProperty MenuInfoProperty = DependencyProperty.Register("MenuInfo", typeof(MenuInfo), typeof(MenuControlItem), new FrameworkPropertyMetadata(new MenuInfo(), MenuInfoPropertyChanged));
        public MenuInfo MenuInfo
        {
            get => (MenuInfo)GetValue(MenuInfoProperty);
            set => SetValue(MenuInfoProperty, value);
        }


        //정적 메서드
        private static void MenuInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes both texts when MenuInfo is replaced. This price format has no zero
            // section, so 0 shows as just 원, while 12000 shows as 12,000원.
            MenuControlItem control = d as MenuControlItem;

            control.txtName.Text = ((MenuInfo)e.NewValue).MenuName;
            control.txtPrice.Text = $"{((MenuInfo)e.NewValue).MenuPrice:###,###원}";
        }



        public MenuControlItem(MenuInfo menuInfo, bool isEditMode)
        {
            InitializeComponent();

            // Setting MenuInfo fires the callback above, but the next lines overwrite both texts.
            MenuInfo = menuInfo;
            IsEditMode = isEditMode;
            txtName.Text = menuInfo.MenuName;
            // Uses three format sections: 12000 gives 12,000원, -500 gives 500원 because an explicit
            // negative section drops the minus sign, and 0 gives 0원.
            txtPrice.Text = $"{menuInfo.MenuPrice:###,###원;###,###원;0원}";

            // The option marker shows only when at least one option group exists; a null list
            // counts as none.
            if (menuInfo.ShopMenuOptionGroup != null && 0 < menuInfo.ShopMenuOptionGroup.Count)
                bdOptionExist.Visibility = Visibility.Visible;
            else
                bdOptionExist.Visibility = Visibility.Collapsed;

            if (!IsEditMode)
                btnEditMenu.Visibility = Visibility.Collapsed;

        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            OnMenuClickEvent?.Invoke(this, new MenuEventArgs(MenuInfo));
        }

        private void EditMenuButton_Click(object sender, RoutedEventArgs e)
        {
            OnEditMenuEvent?.Invoke(this, new MenuEventArgs(MenuInfo));
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops every subscriber, including MenuControl's handlers, so an unloaded tile no
            // longer calls back into the list.
            OnMenuClickEvent = null;
            OnEditMenuEvent = null;
        }
    }
}
