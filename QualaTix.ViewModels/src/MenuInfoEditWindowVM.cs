/*
 * A view model for a window that adds, edits or deletes one menu entry. The constructor reads the
 * shared core state, which must already be set: whether the window is in edit mode, the category
 * being edited and the entry being edited. ButtonAction turns command strings into core calls. It
 * closes the window only when a call returns without an exception. Otherwise it keeps the window
 * open and shows the error.
 */
using System;
using System.Linq;

using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Interwork;
using QualaTix.Interwork.Models;
using QualaTix.ViewModels.Properties;

using QualaTix.Models;
namespace QualaTix.ViewModels
{
    public class MenuInfoEditWindowVM : BaseViewModel
    {
        private bool _IsEditMode;
        /// <summary>
        /// Controls whether the delete confirmation is shown: "Delete" sets it, and "DeleteCanel"
        /// clears it.
        /// </summary>
        private bool _IsShowDeleteCheck;
        /// <summary>
        /// Set when the name is empty or when a core call throws.
        /// </summary>
        private string _ErrorMessage;

        public bool IsEditMode
        {
            get
            {
                return _IsEditMode;
            }
            set
            {
                _IsEditMode = value;
                OnPropertyChanged(nameof(IsEditMode));
            }
        }

        public bool IsShowDeleteCheck
        {
            get
            {
                return _IsShowDeleteCheck;
            }
            set
            {
                _IsShowDeleteCheck = value;
                OnPropertyChanged(nameof(IsShowDeleteCheck));
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        private MenuInfo _MenuInfo;
        public MenuInfo MenuInfo
        {
            get
            {
                return _MenuInfo;
            }
            set
            {
                _MenuInfo = value;
                OnPropertyChanged(nameof(MenuInfo));
            }
        }

        public MenuInfoEditWindowVM()
        {
            this.IsEditMode = BrideVexCore.Instance.IsEditModeWindow;
            if (!IsEditMode)
            {
                MenuInfo = new MenuInfo();
                // Starts from the list count plus one and moves up past names already taken. For
                // example, with three entries the index starts at 4 and gives a name ending in
                // "04". If that name exists, the index moves to 5, and so on. The number is padded
                // to at least two digits.
                int index = BrideVexCore.Instance.MenuInfoList.Count + 1;
                string tempMenuInfoName = string.Format("메뉴{0:d2}", index);
                while (BrideVexCore.Instance.MenuInfoList.FirstOrDefault(item => item.MenuName == tempMenuInfoName) != null)
                {
                    index++;
                    tempMenuInfoName = string.Format("메뉴{0:d2}", index);
                }

                MenuInfo.MenuName = tempMenuInfoName;
                // New entries go into the category currently being edited.
                MenuInfo.MenuCategory = BrideVexCore.Instance.EditingMenuCategory;
            }
            else
            {
                // Edit mode works on a copy, so a cancelled or failed edit leaves the shared dish as
                // it was; the menu page loads the list again after the window closes.
                MenuInfo = new MenuInfo(BrideVexCore.Instance.EditingMenuInfo);
            }

        }

        /// <summary>
        /// Every command stops at the empty-name check, including the delete steps and unknown
        /// commands. Deletion takes two steps: "Delete" asks for confirmation and "DeleteOK"
        /// performs it.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (string.IsNullOrEmpty(MenuInfo.MenuName))
            {
                ErrorMessage = "메뉴 이름을 입력해 주세요.";
                return;
            }

            if(obj == "Delete")
            {
                IsShowDeleteCheck = true;
                return;
            }

            if(obj == "DeleteCanel")
            {
                IsShowDeleteCheck = false;
                return;
            }

            // Assigned before each core call so that both catch blocks can name the failed
            // operation in the log and the message box.
            var myMethodName = string.Empty;
            try
            {
                switch (obj)
                {
                    case "Add":
                        myMethodName = "추가";
                        BrideVexCore.Instance.AddMenu(MenuInfo);
                        break;
                    case "Edit":
                        myMethodName = "수정";
                        BrideVexCore.Instance.EditMenu(MenuInfo);
                        break;
                    case "DeleteOK":                        
                        myMethodName = "삭제";
                        BrideVexCore.Instance.DeleteMenu(MenuInfo);
                        break;
                    // Any other command closes the window without calling the core.
                    default:
                        WindowClose();
                        return;
                }

                // Reached only if the core call did not throw, so a failed call leaves the window
                // open.
                WindowClose();
            }
            catch (RestApiException err)
            {
                ErrorMessage = err.Message;
                Logger.Error("메뉴 {0} 오류 Code : {1}, Message : {2}", myMethodName, err.Code, err.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, err.Message, string.Format("메뉴 {0} 오류", myMethodName));
            }
            catch(Exception exception)
            {
                ErrorMessage = Resources.SystemErrorMessage;
                Logger.Error("메뉴 {0} 오류 Message : {1}", myMethodName, exception.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, exception.Message, string.Format("메뉴 {0} 오류", myMethodName));
            }
        }
    }
}
