/*
 * Shows a menu's option groups as a stack of item controls and turns clicks inside them into bound
 * commands. Whenever MenuInfo or IsEditMode changes, one shared callback clears the stack and
 * builds one item per group in the menu's ShopMenuOptionGroup list. It then subscribes to each
 * item's edit and option-click events. Those events, and the add button, run the matching ICommand
 * if one is bound; if none is bound, the click does nothing.
 */
using QualaTix.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// 메뉴 옵션 그룹 컨트롤
    /// </summary>
    public partial class MenuOptionGroupControl : UserControl
    {
        #region DependencyProperty
        // IsEditMode
        public static readonly DependencyProperty IsEditModeProperty =
            DependencyProperty.Register("IsEditMode", typeof(bool), typeof(MenuOptionGroupControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, MenuInfoChanged));

        /// <summary>
        /// Defaults to false and binds two-way by default, so a binding can both set and read it
        /// without declaring Mode.
        /// </summary>
        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        // Menu
        private static void MenuInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MenuOptionGroupControl control = d as MenuOptionGroupControl;

            // 메뉴 옵션 그룹 목록 초기화 및 추가 버튼 표시
            control.spMenuOptionGroupList.Children.Clear();
            // The add button shows only when a menu is set and edit mode is on. A change of
            // IsEditMode rebuilds the list too, so the button and every group item follow it.
            control.btnOptionGroupAdd.Visibility = control.MenuInfo == null || !control.IsEditMode ? Visibility.Collapsed : Visibility.Visible;

            // 메뉴 옵션 데이터 바인딩 생성
            if (control.MenuInfo != null && ((MenuInfo)control.MenuInfo).ShopMenuOptionGroup != null)
            {
                // Earlier items were removed by the Clear above, so each change gives a fresh set
                // of items with fresh handlers, never duplicates.
                foreach (MenuOptionGroup menuOptionGroup in ((MenuInfo)control.MenuInfo).ShopMenuOptionGroup)
                {
                    // The edit mode is passed only when the item is built; a later change reaches
                    // the items only because the callback rebuilds them all.
                    MenuOptionGroupControlItem item = new MenuOptionGroupControlItem(menuOptionGroup, control.IsEditMode);
                    item.OnMenuOptionGroupEditClickEvent += control.Item_OnMenuOptionGroupEditClickEvent;
                    item.OnMenuOptionClickEvent += control.Item_OnMenuOptionClickEvent;
                    control.spMenuOptionGroupList.Children.Add(item);
                }
            }
        }

        /// <summary>
        /// Registered with type MenuInfo even though the property below is typed object, so WPF
        /// accepts only a MenuInfo or null when the value is set.
        /// </summary>
        public static readonly DependencyProperty MenuInfoProperty =
            DependencyProperty.Register("MenuInfo", typeof(MenuInfo), typeof(MenuOptionGroupControl),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(MenuInfoChanged)));

        public object MenuInfo
        {
            // Reads back through a MenuInfo cast, so the getter always yields a MenuInfo or null.
            get { return (MenuInfo)GetValue(MenuInfoProperty); }
            set { SetValue(MenuInfoProperty, value); }
        }

        // AddOptionGroup
        public static readonly DependencyProperty AddOptionGroupCommandProperty =
            DependencyProperty.Register("AddOptionGroupCommand", typeof(ICommand), typeof(MenuOptionGroupControl));

        public ICommand AddOptionGroupCommand
        {
            get { return (ICommand)GetValue(AddOptionGroupCommandProperty); }
            set { SetValue(AddOptionGroupCommandProperty, value); }
        }


        // EditOptionGroup
        public static readonly DependencyProperty EditOptionGroupCommandProperty =
            DependencyProperty.Register("EditOptionGroupCommand", typeof(ICommand), typeof(MenuOptionGroupControl));

        public ICommand EditOptionGroupCommand
        {
            get { return (ICommand)GetValue(EditOptionGroupCommandProperty); }
            set { SetValue(EditOptionGroupCommandProperty, value); }
        }

        // OptionClick
        public static readonly DependencyProperty OptionClickCommandProperty =
            DependencyProperty.Register("OptionClickCommand", typeof(ICommand), typeof(MenuOptionGroupControl));

        public ICommand OptionClickCommand
        {
            get { return (ICommand)GetValue(OptionClickCommandProperty); }
            set { SetValue(OptionClickCommandProperty, value); }
        }
        #endregion

        public MenuOptionGroupControl()
        {
            // Creates the named elements (the list panel and add button) that MenuInfoChanged uses
            // on every property change.
            InitializeComponent();
        }

        #region Event

        /// <summary>
        /// 메뉴 옵션 그룹 추가 버튼 이벤트
        /// </summary>
        private void OptionGroupAddButton_Click(object sender, RoutedEventArgs e)
        {
            // With no command bound, the add click is ignored; when it runs, it gets a null
            // parameter because no group exists yet.
            if(AddOptionGroupCommand != null)
            {
                AddOptionGroupCommand.Execute(null);
            }
        }


        /// <summary>
        /// 메뉴 옵션 그룹 수정 클릭 이벤트
        /// </summary>
        private void Item_OnMenuOptionGroupEditClickEvent(object sender, MenuOptionGroupEventArgs e)
        {
            if (EditOptionGroupCommand != null)
            {
                // Hands the command the group object carried by the clicked item's event
                // arguments, not the item control itself.
                EditOptionGroupCommand.Execute(e.MenuOptionGroup);
            }
        }

        /// <summary>
        /// 메뉴 옵션 클릭 이벤트
        /// </summary>
        private void Item_OnMenuOptionClickEvent(object sender, MenuOptionEventArgs e)
        {
            if (OptionClickCommand != null)
            {
                // The option reaches here after two hops: the option item raises it, and the group
                // item re-raises it with the same option.
                OptionClickCommand.Execute(e.MenuOption);
            }
        }
        #endregion
    }
}
