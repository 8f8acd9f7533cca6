/*
 * Shows one category entry: it displays the category name, hides its edit button unless it was
 * built in edit mode, and turns its two button clicks into events that carry its MenuCategory. The
 * parent list subscribes to these events right after creating the entry, and the handlers are
 * dropped when the entry unloads.
 */
using QualaTix.Models;

using System;
using System.Windows.Controls;
using System.Windows;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// MenuCategoryControlItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MenuCategoryControlItem : UserControl
    {
        #region [Property & Dependency]

        public bool IsEditMode { get; set; }
        public MenuCategory MenuCategory { get; set; }

        public event CategoryEventHandler OnCategoryClickEvent;

        public event CategoryEventHandler OnEditCategoryClickEvent;

        #endregion


        #region [Constructor]

        /// <summary>
        /// The null check comes after InitializeComponent and the assignments, so callers must pass
        /// a non-null category or the constructor throws. Edit mode is read only here; setting
        /// IsEditMode later does not show or hide the edit button.
        /// </summary>
        public MenuCategoryControlItem(MenuCategory menuCategory, bool isEditMode)
        {
            InitializeComponent();

            IsEditMode = isEditMode;
            MenuCategory = menuCategory;

            if (MenuCategory == null)
            {
                throw new Exception("카테고리 정보 MenuCategory는 null일 수 없습니다.");
            }

            txtCategoryName.Text = MenuCategory.MenuCategoryName;

            if (!IsEditMode)
            {
                btnEditCategory.Visibility = Visibility.Collapsed;
            }
        }

        #endregion


        #region [Method]

        private void Category_Click(object sender, RoutedEventArgs e)
        {
            // When nothing is subscribed, for example after unloading, the click is ignored.
            if (OnCategoryClickEvent != null)
            {
                OnCategoryClickEvent(this, new CategoryEventArgs(MenuCategory));
            }
        }

        private void EditCategory_Click(object sender, RoutedEventArgs e)
        {
            if (OnEditCategoryClickEvent != null)
            {
                OnEditCategoryClickEvent(this, new CategoryEventArgs(MenuCategory));
            }
        }

        /// <summary>
        /// Clearing both events releases every subscriber, including the parent list, so a removed
        /// entry holds no handler references. From then on, its clicks raise nothing.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            OnCategoryClickEvent = null;
            OnEditCategoryClickEvent = null;
        }

        #endregion
    }
}
