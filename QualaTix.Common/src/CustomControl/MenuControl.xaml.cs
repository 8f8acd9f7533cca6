/*
 * Shows a scrollable list of menu tiles, one MenuControlItem for each entry of the bound
 * MenuInfoList, and turns clicks on the tiles into the bound commands.
 * MenuInfoList_CollectionChanged rebuilds the whole list from scratch whenever the collection is
 * replaced, raises CollectionChanged, or IsEditMode changes, so no tile is ever updated in place.
 * In edit mode with a category selected, an add button is appended after the tiles. The small
 * EventArgs classes at the end each carry one model object for events raised by the menu controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QualaTix.Models;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// MenuControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MenuControl : UserControl
    {
        /// <summary>
        /// Two-way by default, so a bound edit flag can flow both ways. Every change rebuilds the
        /// tiles, because each MenuControlItem fixes its edit mode when it is constructed.
        /// </summary>
        public static readonly DependencyProperty IsEditModeProperty = DependencyProperty.Register("IsEditMode", typeof(bool), typeof(MenuControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsEditModeChanged));
        public bool IsEditMode
        {
            get => (bool)GetValue(IsEditModeProperty);
            set => SetValue(IsEditModeProperty, value);
        }

        /// <summary>
        /// Calls the rebuild with null arguments. The handler never reads sender or e, so nulls are
        /// harmless.
        /// </summary>
        private static void IsEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuControl)d).MenuInfoList_CollectionChanged(null, null);
        }



        /// <summary>
        /// Set from a tile click just before MenuClickCommand runs. It is two-way, so a bound view
        /// model sees the pick.
        /// </summary>
        public static readonly DependencyProperty SelectedMenuInfoProperty = DependencyProperty.Register("SelectedMenuInfo", typeof(MenuInfo), typeof(MenuControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public object SelectedMenuInfo
        {
            get => GetValue(SelectedMenuInfoProperty);
            set => SetValue(SelectedMenuInfoProperty, value);
        }



        /// <summary>
        /// Only checked for null: any selected category enables the add button in edit mode. It has
        /// no change callback, so the add button appears or disappears only on the next rebuild.
        /// </summary>
        public static readonly DependencyProperty SelectedCategoryProperty = DependencyProperty.Register("SelectedCategory", typeof(MenuCategory), typeof(MenuControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public object SelectedCategory
        {
            get => GetValue(SelectedCategoryProperty);
            set => SetValue(SelectedCategoryProperty, value);
        }



        /// <summary>
        /// Registered as ObservableCollection&lt;MenuInfo&gt; even though the CLR wrapper exposes
        /// IEnumerable&lt;object&gt;. SetValue rejects a value of any other type with an exception.
        /// </summary>
        public static readonly DependencyProperty MenuInfoListPorperty = DependencyProperty.Register("MenuInfoList", typeof(ObservableCollection<MenuInfo>), typeof(MenuControl), new PropertyMetadata(new ObservableCollection<MenuInfo>(), MenuInfoListChanged));
        public IEnumerable<object> MenuInfoList
        {
            get => (IEnumerable<object>)GetValue(MenuInfoListPorperty);
            set => SetValue(MenuInfoListPorperty, value);
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one, so
        /// edits to a replaced collection no longer rebuild this control. It then rebuilds once for
        /// the new contents.
        /// </summary>
        private static void MenuInfoListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MenuControl control = d as MenuControl;

            if (e.OldValue != null)
                ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= control.MenuInfoList_CollectionChanged;

            if (e.NewValue != null)
                ((ObservableCollection<MenuInfo>)e.NewValue).CollectionChanged += control.MenuInfoList_CollectionChanged;

            control.MenuInfoList_CollectionChanged(null, null);
        }

        private void MenuInfoList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Discards every tile and the add button. The new tiles get fresh handlers, so each
            // rebuild wires events only to the tiles it creates.
            wpMenuList.Children.Clear();

            if (MenuInfoList != null)
            {
                foreach (var item in MenuInfoList)
                {
                    // Each item is cast to MenuInfo, and the current edit mode is fixed into the
                    // tile.
                    MenuControlItem cItem = new MenuControlItem((MenuInfo)item, IsEditMode);
                    cItem.OnMenuClickEvent += Item_OnMenuClickEvent;
                    cItem.OnEditMenuEvent += Item_OnEditMenuEvent;
                    wpMenuList.Children.Add(cItem);
                }
            }
            // Counted before the add button is appended, so the button never hides the empty
            // message. For example, an empty list in edit mode shows the message plus the add
            // button.
            txtNoneMenu.Visibility = (0 < wpMenuList.Children.Count) ? Visibility.Collapsed : Visibility.Visible;

            if (IsEditMode && SelectedCategory != null)
            {
                AddMenuButton addButton = new AddMenuButton();
                addButton.Click += AddButton_Click;
                wpMenuList.Children.Add(addButton);
            }
        }



        public static readonly DependencyProperty MenuClickCommandProperty = DependencyProperty.Register("MenuClickCommand", typeof(ICommand), typeof(MenuControl));
        public ICommand MenuClickCommand
        {
            get => (ICommand)GetValue(MenuClickCommandProperty);
            set => SetValue(MenuClickCommandProperty, value);
        }



        public static readonly DependencyProperty AddMenuCommandProperty = DependencyProperty.Register("AddMenuCommand", typeof(ICommand), typeof(MenuControl));
        public ICommand AddMenuCommand
        {
            get => (ICommand)GetValue(AddMenuCommandProperty);
            set => SetValue(AddMenuCommandProperty, value);
        }



        public static readonly DependencyProperty EditMenuCommandProperty = DependencyProperty.Register("EditMenuCommand", typeof(ICommand), typeof(MenuControl));
        public ICommand EditMenuCommand
        {
            get => (ICommand)GetValue(EditMenuCommandProperty);
            set => SetValue(EditMenuCommandProperty, value);
        }



        public MenuControl()
        {
            InitializeComponent();
        }

        private void Item_OnMenuClickEvent(object sender, MenuEventArgs e)
        {
            // Stored first, so a bound SelectedMenuInfo already holds the clicked menu when the
            // command executes.
            SelectedMenuInfo = e.MenuInfo;

            if (MenuClickCommand != null)
                MenuClickCommand.Execute(e.MenuInfo);
        }

        private void Item_OnEditMenuEvent(object sender, MenuEventArgs e)
        {
            // Forwards the tile's menu. The tile's edit button is visible only when the tile was
            // built in edit mode.
            if (EditMenuCommand != null)
                EditMenuCommand.Execute(e.MenuInfo);
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes null, so the command receives no menu or category from this control.
            if (AddMenuCommand != null)
                AddMenuCommand.Execute(null);
        }

        private void ScrollUp_Click(object sender, RoutedEventArgs e)
        {
            // Moves the view 50 units up per click; ScrollDown_Click moves it 50 units down.
            svMenuList.ScrollToVerticalOffset(svMenuList.VerticalOffset - 50);
        }

        private void ScrollDown_Click(object sender, RoutedEventArgs e)
        {
            svMenuList.ScrollToVerticalOffset(svMenuList.VerticalOffset + 50);
        }
    }

    /// <summary>
    /// Carries a single MenuCategory, fixed at construction by the private setter. The three
    /// classes below follow the same pattern for their own model types.
    /// </summary>
    public class CategoryEventArgs : EventArgs
    {
        public MenuCategory MenuCategory { get; private set; }

        public CategoryEventArgs(MenuCategory menuCategory)
        {
            MenuCategory = menuCategory;
        }
    }

    public class MenuEventArgs : EventArgs
    {
        public MenuInfo MenuInfo { get; private set; }

        public MenuEventArgs(MenuInfo menuInfo)
        {
            MenuInfo = menuInfo;
        }
    }

    public class MenuOptionGroupEventArgs : EventArgs
    {
        public MenuOptionGroup MenuOptionGroup { get; private set; }

        public MenuOptionGroupEventArgs(MenuOptionGroup menuOptionGroup)
        {
            MenuOptionGroup = menuOptionGroup;
        }
    }

    public class MenuOptionEventArgs : EventArgs
    {
        public MenuOption MenuOption { get; private set; }

        public MenuOptionEventArgs(MenuOption menuOption)
        {
            MenuOption = menuOption;
        }
    }
}
