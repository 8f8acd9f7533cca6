/*
 * Backs a window that either edits an existing menu option group or builds a new one, choosing
 * between the two once, in the constructor, from BrideVexCore's IsEditModeWindow flag. While the
 * window is open, the group's require, select-one, min and max settings live in separate bound
 * properties. They are written onto MenuOptionGroup only when ButtonAction handles a command other
 * than Delete, DeleteCanel or AddOption. Add, Edit and DeleteOK are passed to the matching
 * BrideVexCore method and close the window on success; a failure keeps the window open and reports
 * the error. Every change to the option list is followed by SortMenuOption, so each option's No
 * matches its position.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using QualaTix.Models;
using QualaTix.Common;
using QualaTix.Core;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// Edits one option group of the menu in BrideVexCore; the core's IsEditModeWindow flag
    /// decides between editing the current group and building a new one.
    /// </summary>
    public class MenuOptionGroupEditWindowVM : BaseViewModel
    {
        #region 클래스 변수

        bool _IsEditMode;
        bool _IsOptionGroupRequire;
        /// <summary>
        /// Set as the inverse of _IsOptionGroupRequire only in edit mode; ButtonAction never reads
        /// it, so the saved group's require setting comes from _IsOptionGroupRequire alone.
        /// </summary>
        bool _IsNotOptionGroupRequire;
        bool _IsOptionGroupSelectOne;
        /// <summary>
        /// Same pattern as _IsNotOptionGroupRequire: filled only in edit mode and never written
        /// back to the group.
        /// </summary>
        bool _IsNotOptionGroupSelectOne;
        bool _IsOptionGroupMin;
        bool _IsOptionGroupMax;
        bool _IsShowDeleteCheck;
        /// <summary>
        /// Both counts start at 0 for a new group and are copied to the group as entered, together
        /// with the min and max flags.
        /// </summary>
        int _OptionGroupMinCount;
        int _OptionGroupMaxCount;
        /// <summary>
        /// Set by failed validation and by caught exceptions; a successful save closes the window
        /// instead of clearing it.
        /// </summary>
        string _ErrorMessage;

        /// <summary>
        /// In add mode this is a new group linked to EditingMenuInfo, but this code does not put it
        /// into ShopMenuOptionGroup.
        /// </summary>
        MenuOptionGroup _MenuOptionGroup;

        #endregion 클래스 변수

        #region 프로퍼티

        public bool IsEditMode
        {
            get { return _IsEditMode; }
            set
            {
                _IsEditMode = value;
                OnPropertyChanged();
            }
        }

        public bool IsOptionGroupRequire
        {
            get { return _IsOptionGroupRequire; }
            set
            {
                _IsOptionGroupRequire = value;
                OnPropertyChanged();
            }
        }

        public bool IsNotOptionGroupRequire
        {
            get { return _IsNotOptionGroupRequire; }
            set
            {
                _IsNotOptionGroupRequire = value;
                OnPropertyChanged();
            }
        }

        public bool IsOptionGroupSelectOne
        {
            get { return _IsOptionGroupSelectOne; }
            set
            {
                _IsOptionGroupSelectOne = value;
                OnPropertyChanged();
            }
        }
        public bool IsNotOptionGroupSelectOne
        {
            get { return _IsNotOptionGroupSelectOne; }
            set
            {
                _IsNotOptionGroupSelectOne = value;
                OnPropertyChanged();
            }
        }

        public bool IsOptionGroupMin
        {
            get { return _IsOptionGroupMin; }
            set
            {
                _IsOptionGroupMin = value;
                OnPropertyChanged();
            }
        }

        public bool IsOptionGroupMax
        {
            get { return _IsOptionGroupMax; }
            set
            {
                _IsOptionGroupMax = value;
                OnPropertyChanged();
            }
        }

        public bool IsShowDeleteCheck
        {
            get { return _IsShowDeleteCheck; }
            set
            {
                _IsShowDeleteCheck = value;
                OnPropertyChanged();
            }
        }

        public int OptionGroupMinCount
        {
            get { return _OptionGroupMinCount; }
            set
            {
                _OptionGroupMinCount = value;
                OnPropertyChanged();
            }
        }

        public int OptionGroupMaxCount
        {
            get { return _OptionGroupMaxCount; }
            set
            {
                _OptionGroupMaxCount = value;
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

        public MenuOptionGroup MenuOptionGroup
        {
            get { return _MenuOptionGroup; }
            set
            {
                _MenuOptionGroup = value;
                OnPropertyChanged();
            }
        }

        private ICommand _RemoveOptionCommand;

        public ICommand RemoveOptionCommand
        {
            get
            {
                // Created on first read and then reused, so every binding shares one command
                // instance.
                if (_RemoveOptionCommand == null)
                {
                    // The command parameter is the MenuOption row to remove.
                    _RemoveOptionCommand = new RelayCommand<MenuOption>((obj) => RemoveOptionCommandAction(obj));
                }

                return _RemoveOptionCommand;
            }
        }

        #endregion 프로퍼티

        /// <summary>
        /// 생성자
        /// </summary>
        public MenuOptionGroupEditWindowVM() : base()
        {
            // Read only here, so a later change to the core flag does not switch this window
            // between add and edit.
            IsEditMode = BrideVexCore.Instance.IsEditModeWindow;

            if (IsEditMode)                                         //수정인 경우
            {
                // Edit mode takes a copy of the core's EditingMenuOptionGroup, so a cancelled or
                // failed edit leaves the shown group as it was, and loads its flags and counts into
                // the bound properties.
                MenuOptionGroup = new MenuOptionGroup(BrideVexCore.Instance.EditingMenuOptionGroup);
                // The Not properties get their values only on this path; in add mode they keep
                // their default of false.
                IsOptionGroupRequire = MenuOptionGroup.MenuOptionGroupRequireYn;
                IsNotOptionGroupRequire = !MenuOptionGroup.MenuOptionGroupRequireYn;
                IsOptionGroupSelectOne = MenuOptionGroup.MenuOptionGroupSelectOneYn;
                IsNotOptionGroupSelectOne = !MenuOptionGroup.MenuOptionGroupSelectOneYn;
                IsOptionGroupMin = MenuOptionGroup.MenuOptionGroupMinYn;
                IsOptionGroupMax = MenuOptionGroup.MenuOptionGroupMaxYn;
                OptionGroupMinCount = MenuOptionGroup.MenuOptionGroupMinCount;
                OptionGroupMaxCount = MenuOptionGroup.MenuOptionGroupMaxCount;
            }
            else                                                     //추가인 경우
            {
                // A new group starts as required and select-one, with both counts 0 and both min
                // and max flags false.
                IsOptionGroupRequire = true;
                IsOptionGroupSelectOne = true;
                OptionGroupMinCount = 0;
                OptionGroupMaxCount = 0;
                MenuOptionGroup tempMenuOptionGroup = new MenuOptionGroup();
                // The name candidate starts one past the number of existing groups.
                var optionGroupCount = BrideVexCore.Instance.EditingMenuInfo.ShopMenuOptionGroup.Count + 1;
                tempMenuOptionGroup.MenuOptionGroupName = string.Format("옵션그룹{0:D2}", optionGroupCount);

                // Bumps the number until no existing group has that name. For example, with two
                // groups where one already ends in 03, candidate 03 collides and 04 is used. D2
                // pads to two digits, so 5 gives 05, while 100 stays 100.
                while (true)
                {
                    MenuOptionGroup item = BrideVexCore.Instance.EditingMenuInfo.ShopMenuOptionGroup.FirstOrDefault(item1 => item1.MenuOptionGroupName == tempMenuOptionGroup.MenuOptionGroupName);
                    if (item == null)
                        break;
                    optionGroupCount++;
                    tempMenuOptionGroup.MenuOptionGroupName = string.Format("옵션그룹{0:D2}", optionGroupCount);
                }

                // The group is linked to the menu being edited and seeded with one named option,
                // so it passes the at-least-one-option check unless the user empties it.
                tempMenuOptionGroup.MenuInfo = BrideVexCore.Instance.EditingMenuInfo;
                tempMenuOptionGroup.MenuOption.Add(new MenuOption { MenuOptionName = "옵션01"});
                MenuOptionGroup = tempMenuOptionGroup;
            }

            // Numbers the options 1..n in their current order, for both an edited group and a new
            // one.
            SortMenuOption(MenuOptionGroup.MenuOption);
        }

        protected override void ButtonAction(string obj)
        {
            // The base handler runs first for every command, including the ones handled below.
            base.ButtonAction(obj);

            switch (obj)
            {
                // Only shows the confirmation; the actual delete happens on DeleteOK.
                case "Delete":
                    IsShowDeleteCheck = true;
                    return;

                case "DeleteCanel":
                    IsShowDeleteCheck = false;
                    return;

                case "AddOption":
                    MenuOption tempOption = new MenuOption();
                    // Uses the same naming scheme as groups. For example, if only the option
                    // ending in 02 remains, the count gives candidate 02, which collides, so 03 is
                    // used.
                    var optionCount = MenuOptionGroup.MenuOption.Count + 1;
                    tempOption.MenuOptionName = string.Format("옵션{0:d2}", optionCount);

                    while (true)
                    {
                        MenuOption item = MenuOptionGroup.MenuOption.FirstOrDefault(item1 => item1.MenuOptionName == tempOption.MenuOptionName);
                        if (item == null)
                            break;
                        optionCount++;
                        tempOption.MenuOptionName = string.Format("옵션{0:d2}", optionCount);
                    }

                    MenuOptionGroup.MenuOption.Add(tempOption);
                    SortMenuOption(MenuOptionGroup.MenuOption);
                    return;

                default:
                    break;
            }

            // Reached by every command that did not return above, including unrecognised ones,
            // which return only inside the try; the group's settings are therefore updated for
            // those too.
            MenuOptionGroup.MenuOptionGroupRequireYn = IsOptionGroupRequire;
            MenuOptionGroup.MenuOptionGroupSelectOneYn = IsOptionGroupSelectOne;
            MenuOptionGroup.MenuOptionGroupMinYn = IsOptionGroupMin;
            MenuOptionGroup.MenuOptionGroupMinCount = OptionGroupMinCount;
            MenuOptionGroup.MenuOptionGroupMaxYn = IsOptionGroupMax;
            MenuOptionGroup.MenuOptionGroupMaxCount = OptionGroupMaxCount;

            // Used only in the titles of the error message boxes.
            string processName = string.Empty;

            try
            {
                if (obj == "Add")
                {
                    processName = "추가";
                }
                else if (obj == "Edit")
                {
                    processName = "수정";
                }
                else if (obj == "DeleteOK")
                {
                    processName = "삭제";
                }
                else
                {
                    return;
                }

                // DeleteOK skips validation, so a group can be deleted whatever its current
                // contents.
                if (obj != "DeleteOK")
                {
                    // Rules: the name must be non-empty and there must be at least one option.
                    // When there is exactly one option, its name must also be non-empty; with two
                    // or more options, the option names are not checked.
                    if (string.IsNullOrEmpty(MenuOptionGroup.MenuOptionGroupName))
                    {
                        ErrorMessage = "그룹 명을 입력해 주세요.";
                        return;
                    }
                    else if (MenuOptionGroup.MenuOption == null)
                    {
                        ErrorMessage = "옵션항목 최소 1개 이상 추가해야합니다.";
                        return;
                    }
                    else if (MenuOptionGroup.MenuOption.Count < 1)
                    {
                        ErrorMessage = "옵션항목 최소 1개 이상 추가해야합니다.";
                        return;
                    }
                    else if (MenuOptionGroup.MenuOption.Count == 1)
                    {
                        if (string.IsNullOrEmpty(MenuOptionGroup.MenuOption[0].MenuOptionName))
                        {
                            ErrorMessage = "옵션항목 최소 1개 이상 추가해야합니다.";
                            return;
                        }
                    }
                }

                // Whether the core call returns or throws decides whether the window closes.
                if (obj == "Add")
                {
                    BrideVexCore.Instance.AddMenuOption(MenuOptionGroup);
                }
                else if (obj == "Edit")
                {
                    BrideVexCore.Instance.EditMenuOption(MenuOptionGroup);
                }
                else if (obj == "DeleteOK")
                {
                    BrideVexCore.Instance.DeleteMenuOption(MenuOptionGroup);
                }

                // Reached only when the core call returned without throwing.
                WindowClose();
            }
            catch (RestApiException ex)
            {
                ErrorMessage = ex.Message;
                Logger.Error("옵션 그룹 {0} 오류 Code : {1}, Message : {2}", obj, ex.Code, ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, string.Format("옵션 그룹 {0} 오류", processName));
            }
            catch (Exception ex)
            {
                // ErrorMessage gets the resource system-error text, while the message box still
                // shows ex.Message and the log receives the full ex.ToString().
                ErrorMessage = Properties.Resources.SystemErrorMessage;
                Logger.Error("옵션 그룹 {0} 오류 Message : {1}", obj, ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, string.Format("옵션 그룹 {0} 오류", processName));
            }
        }

        /// <summary>
        /// 옵션 삭제
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveOptionCommandAction(MenuOption obj)
        {
            // Removing an item that is not in the list changes nothing, but renumbering still
            // runs. The last option can be removed here, after which Add or Edit fails validation.
            MenuOptionGroup.MenuOption.Remove(obj);
            SortMenuOption(MenuOptionGroup.MenuOption);
        }

        /// <summary>
        /// 옵션 항목 정렬
        /// </summary>
        /// <param name="menuOptions"></param>
        private void SortMenuOption(ObservableCollection<MenuOption> menuOptions)
        {
            // Assigns No 1, 2, 3 in collection order without reordering; for example, removing the
            // middle of three options leaves Nos 1 and 2. An empty collection is left as is.
            int sortIndex = 1;
            foreach(var item in menuOptions)
            {
                item.No = sortIndex;
                sortIndex++;
            }
        }
    }
}
