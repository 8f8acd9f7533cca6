/*
 * Backs the dialog that adds, renames or deletes one menu category through the core. The
 * constructor picks the starting name: the edited category's name when the core's edit-mode flag
 * is set, otherwise a generated name not yet in the core's category list. ButtonAction toggles the
 * delete confirmation, checks that a name was entered, calls the matching core method and closes
 * the window. If the core throws, the window stays open and the error is logged, shown in
 * ErrorMessage and raised as a message box.
 */
using System;
using System.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 메뉴 카테고리 편집화면 ViewModel
    /// </summary>
    public class MenuCategoryEditWindowVM : BaseViewModel
    {
        #region Define

        /// <summary>
        /// True while the delete confirmation is shown; Delete sets it and DeleteCanel clears it.
        /// </summary>
        private bool _IsShowDeleteCheck;
        private string _CategoryName;
        private string _ErrorMessage;

        private MenuOptionGroup _SelectedMenuOptionGroup;
        /// <summary>
        /// Taken from the core only in edit mode; it stays null when adding.
        /// </summary>
        private MenuCategory _menuCategory;

        #endregion Define

        #region Public Properties

        public bool IsEditMode { get { return BrideVexCore.Instance.IsEditModeWindow; } }

        public bool IsShowDeleteCheck
        {
            get { return _IsShowDeleteCheck; }
            set
            {
                _IsShowDeleteCheck = value;
                OnPropertyChanged();
            }
        }

        public string CategoryName
        {
            get { return _CategoryName; }
            set
            {
                _CategoryName = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged();
            }
        }

        public MenuOptionGroup SelectedMenuOptionGroup
        {
            get { return _SelectedMenuOptionGroup; }
            set
            {
                _SelectedMenuOptionGroup = value;
                OnPropertyChanged();
            }
        }

        #endregion Public Properties

        #region Constructors

        public MenuCategoryEditWindowVM()
        {
            if (IsEditMode)
            {
                _menuCategory = BrideVexCore.Instance.EditingMenuCategory;
                CategoryName = _menuCategory.MenuCategoryName;
            }
            else
            {
                // Tries names from the list count plus one upward until one is free: with three
                // categories whose names end in 01, 02 and 04, the first try ends in 04, which is
                // taken, so 05 is used.
                int count = BrideVexCore.Instance.MenuCategoryList.Count + 1;
                string tempCategoryName = string.Format("카테고리{0:d2}", count);
                while (BrideVexCore.Instance.MenuCategoryList.FirstOrDefault(item => item.MenuCategoryName == tempCategoryName) != null)
                {
                    count++;
                    tempCategoryName = string.Format("카테고리{0:d2}", count);
                }

                CategoryName = tempCategoryName;
            }
        }
        #endregion Constructors

        #region Public Methods
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "Delete")
            {
                IsShowDeleteCheck = true;
                return;
            }
            else if (obj == "DeleteCanel")
            {
                IsShowDeleteCheck = false;
                return;
            }

            // Every command except the two delete toggles is checked here, DeleteOK included, so
            // deleting also needs a non-empty name.
            if (string.IsNullOrEmpty(CategoryName))
            {
                ErrorMessage = "카테고리 이름을 입력해 주세요.";
                return;
            }

            // Holds the action word used in the log and the message box title; it stays empty for
            // commands other than Add, Edit and DeleteOK.
            var mode = string.Empty;
            try
            {
                if (obj == "Add")
                {
                    mode = "추가";
                    BrideVexCore.Instance.AddMenuCategory(CategoryName);
                }
                else if (obj == "Edit")
                {
                    mode = "수정";
                    BrideVexCore.Instance.EditMenuCategory(_menuCategory, CategoryName);
                }
                else if (obj == "DeleteOK")
                {
                    mode = "삭제";
                    BrideVexCore.Instance.DeleteMenuCategory(_menuCategory);
                }

                // Any other command that passes the name check also closes here, without a core
                // call; a thrown error skips this line.
                WindowClose();
            }
            catch (RestApiException ex)
            {
                Logger.Error("카테고리 {0} 오류 Code : {1}, Message : {2}", mode, ex.Code, ex.Message);
                ErrorMessage = ex.Message;
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, string.Format("카테고리 {0} 오류", mode));
            }
            catch (Exception ex)
            {
                // The field shows the generic system error resource, while the message box still
                // shows the exception's own message.
                ErrorMessage = QualaTix.ViewModels.Properties.Resources.SystemErrorMessage;
                Logger.Error("카테고리 {0} 오류 Message : {1}", mode, ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, string.Format("카테고리 {0} 오류", mode));
            }

        }
        #endregion Public Methods
    }
}
