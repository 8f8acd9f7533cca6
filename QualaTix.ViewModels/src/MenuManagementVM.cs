/*
 * Drives the menu management screen: it loads menu categories, the dishes of a category, and one
 * dish with its option groups through BrideVexCore.Instance, and exposes them as properties that
 * raise change notifications. Click commands load the level below the clicked item. Add and edit
 * commands set the shared edit-mode flag and editing targets on BrideVexCore.Instance, request a
 * modal window through WindowManager, then start a background task that waits one second and
 * reloads the affected lists. Every load catches RestApiException and any other exception, logs
 * it, and asks the main window to show a message box instead of rethrowing.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.ViewModels.Properties;
using QualaTix.Models;
using System.Threading.Tasks;
using System.Threading;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// Screen state for menu management: category list, the dishes of the selected category, and
    /// the selected dish with its option groups. Dialogs read what they edit from
    /// BrideVexCore.Instance, so each action sets those shared fields before opening its window.
    /// </summary>
    public class MenuManagementVM : BaseViewModel
    {
        #region Properties

        MenuCategory _SelectedCategory;
        /// <summary>
        /// The add and edit actions for dishes and option groups read this value for their reloads.
        /// GetMenuCategory keeps it across a reload only while a category with the same
        /// MenuCategorySeq is still in the list.
        /// </summary>
        public MenuCategory SelectedCategory
        {
            get { return this._SelectedCategory; }
            set
            {
                this._SelectedCategory = value;
                this.OnPropertyChanged("SelectedCategory");
            }
        }

        MenuInfo _SelectedMenuInfo;
        /// <summary>
        /// Holds the dish whose option groups are shown. Category actions and AddMenu set it to
        /// null. MenuClickCommandAction and GetMenuOptionGroupList fill it. AddOptionGroup passes
        /// it to its dialog.
        /// </summary>
        public MenuInfo SelectedMenuInfo
        {
            get { return this._SelectedMenuInfo; }
            set
            {
                this._SelectedMenuInfo = value;
                this.OnPropertyChanged("SelectedMenuInfo");
            }
        }

        ObservableCollection<MenuCategory> _MenuCategoryList;
        /// <summary>
        /// Each load replaces the whole collection through this setter, so bindings are notified.
        /// It is not changed item by item.
        /// </summary>
        public ObservableCollection<MenuCategory> MenuCategoryList
        {
            get { return this._MenuCategoryList; }
            set
            {
                this._MenuCategoryList = value;
                this.OnPropertyChanged("MenuCategoryList");
            }
        }

        ObservableCollection<MenuInfo> _MenuInfoList;
        /// <summary>
        /// Set to null by GetMenuCategory when no categories exist, so bindings must accept a null
        /// list.
        /// </summary>
        public ObservableCollection<MenuInfo> MenuInfoList
        {
            get { return this._MenuInfoList; }
            set
            {
                this._MenuInfoList = value;
                this.OnPropertyChanged("MenuInfoList");
            }
        }

        ObservableCollection<MenuOptionGroup> _MenuOptionGroupList;
        public ObservableCollection<MenuOptionGroup> MenuOptionGroupList
        {
            get { return this._MenuOptionGroupList; }
            set
            {
                this._MenuOptionGroupList = value;
                this.OnPropertyChanged("MenuOptionGroupList");
            }
        }
        #endregion
        #region Commands

        ICommand _CategoryClickCommand;
        public ICommand CategoryClickCommand
        {
            get
            {
                // Each command is created on the first get and then cached, so every binding
                // receives the same instance.
                if (this._CategoryClickCommand == null)
                    this._CategoryClickCommand = new RelayCommand<MenuCategory>(obj => this.CategoryClickCommandAction(obj));
                return this._CategoryClickCommand;
            }
        }

        ICommand _AddCategoryCommand;
        public ICommand AddCategoryCommand
        {
            get
            {
                // The command parameter is ignored here because the add action works from the
                // current selection, not from a clicked item.
                if (this._AddCategoryCommand == null)
                    this._AddCategoryCommand = new RelayCommand<object>(obj => this.AddCategoryCommandAction());
                return this._AddCategoryCommand;
            }
        }

        ICommand _EditCategoryCommand;
        public ICommand EditCategoryCommand
        {
            get
            {
                if (this._EditCategoryCommand == null)
                    this._EditCategoryCommand = new RelayCommand<MenuCategory>(obj => this.EditCategoryCommandAction(obj));
                return this._EditCategoryCommand;
            }
        }

        ICommand _MenuClickCommand;
        public ICommand MenuClickCommand
        {
            get
            {
                if (this._MenuClickCommand == null)
                    this._MenuClickCommand = new RelayCommand<MenuInfo>(obj => this.MenuClickCommandAction(obj));
                return this._MenuClickCommand;
            }
        }

        ICommand _AddMenuCommand;
        public ICommand AddMenuCommand
        {
            get
            {
                if (this._AddMenuCommand == null)
                    this._AddMenuCommand = new RelayCommand<object>(obj => this.AddMenuCommandAction());
                return this._AddMenuCommand;
            }
        }

        ICommand _EditMenuCommand;
        public ICommand EditMenuCommand
        {
            get
            {
                if (this._EditMenuCommand == null)
                    this._EditMenuCommand = new RelayCommand<MenuInfo>(obj => this.EditMenuCommandAction(obj));
                return this._EditMenuCommand;
            }
        }

        ICommand _AddOptionGroupCommand;
        public ICommand AddOptionGroupCommand
        {
            get
            {
                if (this._AddOptionGroupCommand == null)
                    this._AddOptionGroupCommand = new RelayCommand<object>(obj => this.AddOptionGroupCommandAction());
                return this._AddOptionGroupCommand;
            }
        }

        ICommand _EditOptionGroupCommand;
        public ICommand EditOptionGroupCommand
        {
            get
            {
                if (this._EditOptionGroupCommand == null)
                    this._EditOptionGroupCommand = new RelayCommand<MenuOptionGroup>(obj => this.EditOptionGroupCommandAction(obj));
                return this._EditOptionGroupCommand;
            }
        }

        ICommand _OptionClickCommand;
        public ICommand OptionClickCommand
        {
            get
            {
                // The bound action only writes a log entry. Clicking an option changes no state.
                if (this._OptionClickCommand == null)
                    this._OptionClickCommand = new RelayCommand<MenuOption>(obj => this.OptionClickCommandAction(obj));
                return this._OptionClickCommand;
            }
        }

        #endregion

        public MenuManagementVM()
        {
            // 편집 메뉴 정보 초기화
            BrideVexCore.Instance.EditingMenuInfo = null;
            // SelectedCategory is still null at construction, so this call selects the first
            // category, if any, and loads its dishes.
            this.GetMenuCategory();
        }

        /// <summary>
        /// Logging reads obj.MenuCategoryName, so obj must not be null. The dish list is loaded for
        /// the clicked category passed in.
        /// </summary>
        void CategoryClickCommandAction(MenuCategory obj)
        {
            Logger.Debug("{0} 카테고리 버튼이 눌렸습니다.", obj.MenuCategoryName);
            // 메뉴 목록 출력
            SelectedMenuInfo = null;
            this.GetMenuList(obj);
        }

        void AddCategoryCommandAction()
        {
            Logger.Debug("카테고리 추가 버튼이 눌렸습니다.");
            this.SelectedMenuInfo = null;
            // False tells the shared category dialog to create a new category rather than edit
            // one.
            BrideVexCore.Instance.IsEditModeWindow = false;
            WindowManager.RequestShowWindow(typeof(MenuCategoryEditWindowVM), typeof(MainWindowVM), isDialog: true);
            // After the window request, a background task waits 1000 ms and then reloads
            // categories. The reload runs on that task's thread, so the property setters raise
            // their notifications from there.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                // The selection is kept if it still exists. A newly added category therefore only
                // becomes selected when none was selected before.
                this.GetMenuCategory();
            });
        }

        void EditCategoryCommandAction(MenuCategory obj)
        {
            Logger.Debug("{0} 카테고리 수정 버튼이 눌렸습니다.", obj.MenuCategoryName);
            this.SelectedMenuInfo = null;
            BrideVexCore.Instance.IsEditModeWindow = true;
            // The dialog takes the category to edit from this shared field, so it is set before
            // the window is requested.
            BrideVexCore.Instance.EditingMenuCategory = obj;
            WindowManager.RequestShowWindow(typeof(MenuCategoryEditWindowVM), typeof(MainWindowVM), isDialog: true);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                this.GetMenuCategory();
            });
        }

        void MenuClickCommandAction(MenuInfo obj)
        {
            Logger.Debug("{0} 메뉴 버튼이 눌렸습니다.", obj.MenuName);
            try
            {
                // The core call returns the dish with its option groups, which becomes
                // SelectedMenuInfo. If the call throws, the assignment is skipped and the previous
                // value stays.
                SelectedMenuInfo = BrideVexCore.Instance.GetMenuOptionGroupList(obj);
            }
            catch (RestApiException reApiEx)
            {
                // Service errors show their own message. Any other exception is logged in full and
                // shown as the generic Resources.SystemErrorMessage.
                Logger.Error("메뉴 상세 조회 오류 : Code : {0}, Message : {1}", reApiEx.Code, reApiEx.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, reApiEx.Message, "메뉴 상세 조회 오류");
            }
            catch (System.Exception ex)
            {
                Logger.Error("메뉴 상세 조회 오류 : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "메뉴 상세 조회 오류");
            }
        }

        void AddMenuCommandAction()
        {
            Logger.Debug("메뉴 추가 버튼이 눌렸습니다.");
            this.SelectedMenuInfo = null;
            BrideVexCore.Instance.IsEditModeWindow = false;
            // The new dish is attached to SelectedCategory. This can be null when the last
            // category load found no categories.
            BrideVexCore.Instance.EditingMenuCategory = this.SelectedCategory;
            WindowManager.RequestShowWindow(typeof(MenuInfoEditWindowVM), typeof(MainWindowVM), isDialog: true);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                // SelectedCategory is read when the task runs, after the one-second wait, not when
                // the button was pressed.
                this.GetMenuList(this.SelectedCategory);
            });
        }

        void EditMenuCommandAction(MenuInfo obj)
        {
            Logger.Debug("{0} 메뉴 수정 버튼이 눌렸습니다.", obj.MenuName);
            // Unlike add, this keeps SelectedMenuInfo, so the option-group panel stays visible
            // while the dish is edited.
            BrideVexCore.Instance.IsEditModeWindow = true;
            BrideVexCore.Instance.EditingMenuCategory = this.SelectedCategory;
            BrideVexCore.Instance.EditingMenuInfo = obj;
            WindowManager.RequestShowWindow(typeof(MenuInfoEditWindowVM), typeof(MainWindowVM), isDialog: true);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                this.GetMenuList(this.SelectedCategory);
            });
        }

        void AddOptionGroupCommandAction()
        {
            Logger.Debug("옵션 그룹 추가 버튼이 눌렸습니다.");
            BrideVexCore.Instance.IsEditModeWindow = false;
            // The new group is attached to SelectedMenuInfo. This is null after any category
            // action until a dish is clicked.
            BrideVexCore.Instance.EditingMenuInfo = this.SelectedMenuInfo;
            WindowManager.RequestShowWindow(typeof(MenuOptionGroupEditWindowVM), typeof(MainWindowVM), isDialog: true);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                // The dish list is reloaded first, then the selected dish is fetched again so its
                // new option group shows up.
                this.GetMenuList(this.SelectedCategory);
                // GetMenuOptionGroupList returns early when SelectedMenuInfo is null, so no
                // request is made in that case.
                this.GetMenuOptionGroupList(this.SelectedMenuInfo);
            });
        }

        void EditOptionGroupCommandAction(MenuOptionGroup obj)
        {
            Logger.Debug("{0} 옵션 그룹 수정 버튼이 눌렸습니다.", obj.MenuOptionGroupName);
            BrideVexCore.Instance.IsEditModeWindow = true;
            // Only the group is handed to the shared dialog here, together with the edit-mode flag
            // set above.
            BrideVexCore.Instance.EditingMenuOptionGroup = obj;
            WindowManager.RequestShowWindow(typeof(MenuOptionGroupEditWindowVM), typeof(MainWindowVM), isDialog: true);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                this.GetMenuList(this.SelectedCategory);
                this.GetMenuOptionGroupList(this.SelectedMenuInfo);
            });
        }

        void OptionClickCommandAction(MenuOption obj)
        {
            Logger.Debug("{0} 옵션 버튼이 눌렸습니다.", obj.MenuOptionName);
        }

        // 메뉴 카테고리 리스트 조회
        private void GetMenuCategory()
        {
            try
            {
                // The whole category list is replaced from the core before the selection is
                // checked against it.
                this.MenuCategoryList = BrideVexCore.Instance.GetMenuCategory();

                // Example: the selected MenuCategorySeq is 5. If the reload returns 3, 5 and 8,
                // the selection is kept and no dishes are loaded here. If it returns 3 and 8,
                // category 3 becomes selected and its dishes are loaded.
                if (this.SelectedCategory == null || MenuCategoryList.FirstOrDefault(item => item.MenuCategorySeq == SelectedCategory.MenuCategorySeq) == null)
                {
                    // A null or empty list clears both the selection and the dish list.
                    if (MenuCategoryList != null && 0 < this.MenuCategoryList.Count)
                    {
                        SelectedCategory = MenuCategoryList[0];
                        // This loads dishes directly from the core, not through GetMenuList, so a
                        // failure here is reported under the category-lookup titles below.
                        MenuInfoList = BrideVexCore.Instance.GetMenuList(this.MenuCategoryList[0]);
                    }
                    else
                    {
                        SelectedCategory = null;
                        MenuInfoList = null;
                    }
                }
            }
            catch (RestApiException reApiEx)
            {
                Logger.Error("메뉴 카테고리 조회 오류 : Code : {0}, Message : {1}", reApiEx.Code, reApiEx.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, reApiEx.Message, "메뉴 카테고리 조회 오류");
            }
            catch (System.Exception ex)
            {
                Logger.Error("메뉴 카테고리 조회 오류 : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "메뉴 카테고리 조회 오류");
            }
        }

        // 메뉴 리스트 조회
        private void GetMenuList(MenuCategory menuCategory)
        {
            try
            {
                // If the call throws, MenuInfoList keeps its previous contents.
                this.MenuInfoList = BrideVexCore.Instance.GetMenuList(menuCategory);
            }
            catch (RestApiException reApiEx)
            {
                Logger.Error("메뉴 리스트 조회 오류 : Code : {0}, Message : {1}", reApiEx.Code, reApiEx.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, reApiEx.Message, "메뉴 리스트 조회 오류");
            }
            catch (System.Exception ex)
            {
                Logger.Error("메뉴 리스트 조회 오류 : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "메뉴 리스트 조회 오류");
            }
        }

        // 메뉴 옵션 그룹 목록 조회
        private void GetMenuOptionGroupList(MenuInfo menuInfo)
        {
            // With no dish selected there is nothing to refresh, and the panel is left as it is.
            if (menuInfo == null)
                return;

            try
            {
                // The property receives a new MenuInfo built from the returned dish, so it holds a
                // different object from the one passed in.
                this.SelectedMenuInfo = new MenuInfo(BrideVexCore.Instance.GetMenuOptionGroupList(menuInfo));
            }
            catch (RestApiException reApiEx)
            {
                Logger.Error("메뉴 상세 조회 오류 : Code : {0}, Message : {1}", reApiEx.Code, reApiEx.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, reApiEx.Message, "메뉴 상세 조회 오류");
            }
            catch (System.Exception ex)
            {
                Logger.Error("메뉴 상세 조회 오류 : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "메뉴 상세 조회 오류");
            }
        }
    }
}
