/*
 * Shows the menu categories as clickable items, highlights the selected one and passes clicks on
 * to bound commands. When MenuCategoryList is replaced, when its contents change, or when
 * IsEditMode changes, MenuCategoryControl_CollectionChanged throws away the child items. If there
 * is a list, it then builds a new MenuCategoryControlItem for each category and subscribes to that
 * item's click events. A category click sets SelectedCategory, whose change callback recolours the
 * items, and then runs CategoryClickCommand; edit and add clicks only run their own commands. The
 * list is watched through its CollectionChanged event, and that subscription moves from the old
 * collection to the new one each time the list is replaced.
 */
using QualaTix.Models;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// MenuCategoryControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MenuCategoryControl : UserControl
    {
        #region [Property & Dependency]

        /// <summary>
        /// Binds two-way by default. Any change rebuilds every item, because an item reads the edit
        /// flag only in its constructor.
        /// </summary>
        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }
        public static readonly DependencyProperty IsEditModeProperty =
            DependencyProperty.Register("IsEditMode", typeof(bool), typeof(MenuCategoryControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsEditModeChanged));

        /// <summary>
        /// Reuses the rebuild handler with a null sender and null args, which that handler never
        /// reads.
        /// </summary>
        private static void IsEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuCategoryControl)d).MenuCategoryControl_CollectionChanged(null, null);
        }


        /// <summary>
        /// The CLR type is object, but the property is registered as MenuCategory, so SetValue
        /// rejects any other type with an ArgumentException. The getter's cast matches the
        /// registered type.
        /// </summary>
        public object SelectedCategory
        {
            get { return (MenuCategory)GetValue(SelectedCategoryProperty); }
            set { SetValue(SelectedCategoryProperty, value); }
        }
        public static readonly DependencyProperty SelectedCategoryProperty =
            DependencyProperty.Register("SelectedCategory", typeof(MenuCategory), typeof(MenuCategoryControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedCategoryChanged));

        /// <summary>
        /// Repaints every current item. All items are reset to a white background and black text,
        /// and the one whose MenuCategorySeq equals the selection's gets the highlight colours.
        /// Because items are matched by sequence number, a different instance with the same Seq is
        /// still highlighted; a null selection leaves no item highlighted. Items built by a later
        /// rebuild are not repainted here until SelectedCategory changes again.
        /// </summary>
        private static void SelectedCategoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MenuCategoryControl menuCategoryControl = d as MenuCategoryControl;
            MenuCategory selectedCategory = menuCategoryControl.SelectedCategory as MenuCategory;
            foreach (MenuCategoryControlItem item in menuCategoryControl.spCategoryList.Children)
            {
                item.gdContent.Background = (Brush)(new BrushConverter().ConvertFromString("#FFFFFF"));
                item.txtCategoryName.Foreground = (Brush)(new BrushConverter().ConvertFromString("#000000"));
                // Example: with a selection of Seq 3 and items of Seq 1, 3 and 5, only the item
                // with Seq 3 gets the highlight colours.
                if (selectedCategory != null && item.MenuCategory.MenuCategorySeq == selectedCategory.MenuCategorySeq)
                {
                    item.gdContent.Background = (Brush)(new BrushConverter().ConvertFromString("#4284F4"));
                    item.txtCategoryName.Foreground = (Brush)(new BrushConverter().ConvertFromString("#FFFFFF"));
                }
            }
        }

        public IEnumerable<object> MenuCategoryList
        {
            get { return (IEnumerable<object>)GetValue(MenuCategoryListProrperty); }
            set { SetValue(MenuCategoryListProrperty, value); }
        }
        /// <summary>
        /// Registered as ObservableCollection&lt;MenuCategory&gt;, so only that type, or a type
        /// derived from it, can be assigned, even though the CLR property is declared as
        /// IEnumerable&lt;object&gt;.
        /// </summary>
        public static readonly DependencyProperty MenuCategoryListProrperty =
            DependencyProperty.Register("MenuCategoryList", typeof(ObservableCollection<MenuCategory>), typeof(MenuCategoryControl),
                new PropertyMetadata(new ObservableCollection<MenuCategory>(), new PropertyChangedCallback(MenuCategoryListChanged)));

        /// <summary>
        /// First rebuilds from the new value. Then it moves the CollectionChanged subscription from
        /// the old collection to the new one, so later adds and removes also trigger a rebuild.
        /// </summary>
        private static void MenuCategoryListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MenuCategoryControl menuCategoryControl = d as MenuCategoryControl;

            menuCategoryControl.MenuCategoryControl_CollectionChanged(null, null);

            if (e.OldValue != null)
            {
                ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= menuCategoryControl.MenuCategoryControl_CollectionChanged;
            }
            if (e.NewValue != null)
            {
                ((ObservableCollection<MenuCategory>)e.NewValue).CollectionChanged += menuCategoryControl.MenuCategoryControl_CollectionChanged;
            }
        }

        /// <summary>
        /// Rebuilds everything with no per-item diff. The args are ignored, so an add, remove, move
        /// or reset all lead to the same full rebuild.
        /// </summary>
        void MenuCategoryControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MenuCategoryControlItem menuCategoryControlItem;
            // The add button follows IsEditMode on every rebuild, including when IsEditMode changes.
            if (!IsEditMode)
            {
                btnCategoryAdd.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnCategoryAdd.Visibility = Visibility.Visible;
            }

            // When there is no list, the add button is still updated, but the existing items stay
            // as they were.
            if (MenuCategoryList == null)
            {
                return;
            }

            spCategoryList.Children.Clear();

            // Every element must be a MenuCategory for the cast to succeed. A null element makes
            // the item constructor throw, which stops the rebuild partway.
            foreach (MenuCategory menuCategory in MenuCategoryList)
            {
                menuCategoryControlItem = new MenuCategoryControlItem(menuCategory, IsEditMode);
                spCategoryList.Children.Add(menuCategoryControlItem);
            }

            // Runs after all items have been added. Every item is new, so each one gets exactly
            // one pair of handlers.
            CategoryClickEventAdd();

            this.InvalidateVisual();
        }

        /// <summary>
        /// Runs with the clicked MenuCategory after SelectedCategory has been updated. Nothing
        /// happens when no command is bound.
        /// </summary>
        public ICommand CategoryClickCommand
        {
            get { return (ICommand)GetValue(CategoryClickCommandProperty); }
            set { SetValue(CategoryClickCommandProperty, value); }
        }
        public static readonly DependencyProperty CategoryClickCommandProperty =
            DependencyProperty.Register("CategoryClickCommand", typeof(ICommand), typeof(MenuCategoryControl));


        /// <summary>
        /// Runs with a null parameter from the add button, which is visible only in edit mode.
        /// </summary>
        public ICommand AddCategoryCommand
        {
            get { return (ICommand)GetValue(AddCategoryCommandProperty); }
            set { SetValue(AddCategoryCommandProperty, value); }
        }
        public static readonly DependencyProperty AddCategoryCommandProperty =
            DependencyProperty.Register("AddCategoryCommand", typeof(ICommand), typeof(MenuCategoryControl));


        /// <summary>
        /// Runs with the MenuCategory whose edit button was clicked.
        /// </summary>
        public ICommand EditCategoryCommand
        {
            get { return (ICommand)GetValue(EditCategoryCommandProperty); }
            set { SetValue(EditCategoryCommandProperty, value); }
        }
        public static readonly DependencyProperty EditCategoryCommandProperty =
            DependencyProperty.Register("EditCategoryCommand", typeof(ICommand), typeof(MenuCategoryControl));
        #endregion


        #region [Constructor]

        public MenuCategoryControl()
        {
            InitializeComponent();
        }
        #endregion


        #region [Method]

        private void CategoryClickEventAdd()
        {
            foreach (MenuCategoryControlItem item in spCategoryList.Children)
            {
                item.OnCategoryClickEvent += Item_CategoryClickEvent;
                item.OnEditCategoryClickEvent += Item_EditCategoryClickEvent;
            }
        }

        /// <summary>
        /// SelectedCategory is set before the command runs, so the highlight and any two-way
        /// binding are updated first. Execute is called without checking CanExecute.
        /// </summary>
        private void Item_CategoryClickEvent(object sender, CategoryEventArgs e)
        {
            SelectedCategory = e.MenuCategory;

            if (CategoryClickCommand != null)
            {
                CategoryClickCommand.Execute(e.MenuCategory);
            }
        }

        private void Item_EditCategoryClickEvent(object sender, CategoryEventArgs e)
        {
            if (EditCategoryCommand != null)
            {
                EditCategoryCommand.Execute(e.MenuCategory);
            }
        }

        /// <summary>
        /// Passes no parameter, so the bound command decides what the new category will be.
        /// </summary>
        private void CategoryAddButton_Click(object sender, RoutedEventArgs e)
        {
            if (AddCategoryCommand != null)
            {
                AddCategoryCommand.Execute(null);
            }
        }

        #endregion
    }
}
