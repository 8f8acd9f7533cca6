using System;
using QualaTix.Models;
using System.Windows.Input;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Assist;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 고객 정보 관리에 대한 처리를 담당하는 클래스
    /// </summary>
    public class CustomerManagementVM : BaseViewModel
    {
        /// <summary>
        /// 고객 검색 필터에 대한 값
        /// </summary>
        private string _CustomerFilteringText;
        /// <summary>
        /// 고객 검색 필터에 대한 값
        /// </summary>
        public string CustomerFilteringText
        {
            get
            {
                return _CustomerFilteringText;
            }
            set
            {
                // Setting the filter does not search; the list reloads only through the search and
                // paging commands.
                _CustomerFilteringText = value;
                OnPropertyChanged(nameof(CustomerFilteringText));
            }
        }

        /// <summary>
        /// 고객 리스트 정보에 대한 값
        /// </summary>
        private CustomersInfo _CustomersInfo;
        /// <summary>
        /// 고객 리스트 정보에 대한 값
        /// </summary>
        public CustomersInfo CustomersInfo
        {
            get
            {
                return _CustomersInfo;
            }
            set
            {
                _CustomersInfo = value;
                OnPropertyChanged(nameof(CustomersInfo));
            }
        }
        /// <summary>
        /// 고객 리스트 표시 영역의 버튼 동작에 대한 커맨드
        /// </summary>
        private ICommand _CustomerListCommand;
        /// <summary>
        /// 고객 리스트 표시 영역의 버튼 동작에 대한 커맨드에 대한 프로퍼티
        /// </summary>
        public ICommand CustomerListCommand
        {
            get
            {
                if (this._CustomerListCommand == null)
                {
                    // Created on first access and then reused, so every binding gets the same
                    // command instance.
                    this._CustomerListCommand = new RelayCommand<CustomerListCommand>((obj) => this.CustomerLisCommandAction(obj));
                }
                return this._CustomerListCommand;
            }
        }
        /// <summary>
        /// 텍스트 박스에서 발생하는 동작에 대한 커맨드
        /// </summary>
        private ICommand _TextBoxCommand;
        /// <summary>
        /// 텍스트 박스에서 발생하는 동작에 대한 커맨드에 대한 프로퍼티
        /// </summary>
        public ICommand TextBoxCommand
        {
            get
            {
                if (this._TextBoxCommand == null)
                {
                    // Same create-once pattern as CustomerListCommand.
                    this._TextBoxCommand = new RelayCommand<string>((obj) => this.TextBoxCommandAction(obj));
                }
                return this._TextBoxCommand;
            }
        }

        /// <summary>
        /// CustomerManagementVM에 대한 기본 생성자
        /// </summary>
        public CustomerManagementVM()
        {
            // If this load fails, CustomersInfo stays null; the paging cases then return early and
            // Add falls back to page 1.
            try
            {
                // 서버에 고객 정보를 요청
                CustomersInfo = BrideVexCore.Instance.GetCustomer(new CustomersInfo().PerPage);
            }
            catch (RestApiException ex)
            {
                // For server errors, the server's message is shown to the user. Other exceptions
                // show only the generic resource message, and the full exception text goes to the
                // log.
                Logger.Error("고객 정보 조회 오류 : Code : {0}, Message : {1}", ex.Code, ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "고객 정보 조회 오류");
            }
            catch (Exception ex)
            {
                Logger.Error("고객 정보 조회 오류 : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "고객 정보 조회 오류");
            }
        }

        /// <summary>
        /// The base handler runs first for every button, then this class handles its own command
        /// names. Names it does not list do nothing here.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            // Every reload below normalizes the filter the same way: whitespace-only text becomes
            // empty, and other text is sent untrimmed, so " kim " keeps its spaces.
            switch (obj)
            {
                // 추가 버튼
                case "Add":
                    // 고객 정보 편집 윈도우의 추가모드로 전환
                    BrideVexCore.Instance.IsEditModeWindow = false;
                    WindowManager.RequestShowWindow(typeof(CustomerEditWindowVM), typeof(MainWindowVM), true);
                    // Blocks the calling thread for one second before the reload below, so the
                    // refresh request is always sent at least a second after the edit window is
                    // requested.
                    System.Threading.Thread.Sleep(1000);
                    // 이후 완성된 고객 전체 리스트를 다시 서버에 요청하여 현재 표시하고 있는 페이지를 갱신
                    GetCustomer(string.IsNullOrWhiteSpace(CustomerFilteringText) ? string.Empty : CustomerFilteringText, CustomersInfo?.CurPage ?? 1);
                    // Reloads the page that was showing, or page 1 when no list has been loaded.
                    break;
                case "SearchCustomer":
                    // 텍스트 창이 비워진 채로 검색을 하면 빈 것으로 검색한다. 아니면 그대로 검색한다.
                    GetCustomer(string.IsNullOrWhiteSpace(CustomerFilteringText) ? string.Empty : CustomerFilteringText, 1);
                    break;
                case "CustomerPageDownEnd":
                    // 현재 페이지가 처음 페이지인 경우에는 동작하지 않는다.
                    if (CustomersInfo == null || 1 >= CustomersInfo.CurPage) return;
                    // Jumps straight to the first page; from page 4 this requests page 1, not page
                    // 3.
                    GetCustomer(string.IsNullOrWhiteSpace(CustomerFilteringText) ? string.Empty : CustomerFilteringText, 1);
                    break;
                case "CustomerPageDown":
                    // 현재 페이지가 처음 페이지인 경우에는 동작하지 않는다.
                    if (CustomersInfo == null || 1 >= CustomersInfo.CurPage) return;
                    // For example, going down from page 3 requests page 2.
                    GetCustomer(string.IsNullOrWhiteSpace(CustomerFilteringText) ? string.Empty : CustomerFilteringText, CustomersInfo.CurPage - 1);
                    break;
                case "CustomerPageUpEnd":
                    // 현재 페이지가 마지막 페이지인 경우에는 동작하지 않는다.
                    if (CustomersInfo == null || CustomersInfo.CurPage >= CustomersInfo.TotalPage) return;
                    // For example, on page 2 of 5 this requests page 5; on page 5 of 5 the check
                    // above returns.
                    GetCustomer(string.IsNullOrWhiteSpace(CustomerFilteringText) ? string.Empty : CustomerFilteringText, CustomersInfo.TotalPage);
                    break;
                case "CustomerPageUp":
                    // 현재 페이지가 마지막 페이지인 경우에는 동작하지 않는다.
                    if (CustomersInfo == null || CustomersInfo.CurPage >= CustomersInfo.TotalPage) return;
                    // For example, page 4 of 5 requests page 5.
                    GetCustomer(string.IsNullOrWhiteSpace(CustomerFilteringText) ? string.Empty : CustomerFilteringText, CustomersInfo.CurPage + 1);
                    break;
            }
        }

        /// <summary>
        /// 텍스트 박스 동작에서 검색 텍스트 박스에서의 엔터키 동작에 대한 검색 동작
        /// </summary>
        /// <param name="obj"></param>
        private void TextBoxCommandAction(string obj)
        {
            Logger.Debug("TextBoxCommand {0} 동작을 감지했습니다.", obj);

            switch (obj)
            {
                // Pressing Enter in the search box does the same thing as the search button: reset
                // to page 1 with the normalized filter.
                case "SearchCustomer":
                    // 텍스트 창이 비워진 채로 검색을 하면 빈 것으로 검색한다. 아니면 그대로 검색한다.
                    GetCustomer(string.IsNullOrWhiteSpace(CustomerFilteringText) ? string.Empty : CustomerFilteringText, 1);
                    break;
            }
        }

        /// <summary>
        /// 고객 리스트 동작에서의 버튼 동작에 대한 처리
        /// </summary>
        /// <param name="obj"></param>
        private void CustomerLisCommandAction(CustomerListCommand obj)
        {
            // This log line reads obj.Type and obj.Customer.CustomerMemo, so the command parameter
            // and its Customer must be non-null.
            Logger.Debug("{0} 버튼 클릭을 감지했습니다. [{1}]", obj.Type, obj.Customer.CustomerMemo);

            // 버튼 동작에 따른 기능 분기
            switch (obj.Type)
            {
                // Unlike the Add case, the reload here reads CustomersInfo.CurPage with no
                // fallback, so CustomersInfo must be non-null when a row is edited.
                case CustomerListCommandType.Edit:
                    // 고객 정보 편집 윈도우로 넘겨줄 수 있도록 타입 처리 후 편집 윈도우로 고객 데이터를 넘겨줌.
                    BrideVexCore.Instance.EditingCustomer = new Customer(obj.Customer);
                    // 고객 정보 편집 윈도우의 수정 모드로 전환
                    BrideVexCore.Instance.IsEditModeWindow = true;
                    // The edit window binds EditingCustomer directly, so its unsaved changes apply
                    // to this new Customer and not to obj.Customer in the list.
                    WindowManager.RequestShowWindow(typeof(CustomerEditWindowVM), typeof(MainWindowVM), true);
                    // Same one-second pause as in the add case, placed between opening the edit
                    // window and reloading the list.
                    System.Threading.Thread.Sleep(1000);
                    // 이후 완성된 고객 전체 리스트를 다시 서버에 요청하여 현재 표시하고 있는 고객 리스트를 갱신
                    GetCustomer(string.IsNullOrWhiteSpace(CustomerFilteringText) ? string.Empty : CustomerFilteringText, CustomersInfo.CurPage);
                    break;
            }
        }

        /// <summary>
        /// 원격으로 고객정보에 대해서 요청
        /// </summary>
        /// <param name="searchValue">원격으로 서버에 검색 요청할 텍스트</param>
        /// <param name="searchPage">현재 페이지 정보</param>
        private void GetCustomer(string searchValue, int searchPage)
        {
            // CustomersInfo is passed in and replaced only on success; on failure the previous
            // list and page stay displayed.
            try
            {
                // 원격으로 서버에 고객 정보를 요청
                CustomersInfo = BrideVexCore.Instance.GetCustomer(CustomersInfo, searchValue, searchPage);
            }
            catch (RestApiException ex)
            {
                Logger.Error("고객 정보 조회 오류 : Code : {0}, Message : {1}", ex.Code, ex.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "고객 정보 조회 오류");
            }
            catch (Exception ex)
            {
                Logger.Error("고객 정보 조회 오류 : {0}", ex.ToString());
                RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "고객 정보 조회 오류");
            }
        }
    }
}
