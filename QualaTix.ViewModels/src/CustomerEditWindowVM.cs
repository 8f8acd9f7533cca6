/*
 * View model for the customer add/edit window. The constructor picks the customer to edit from the
 * shared BrideVexCore state, and ButtonAction handles the command parameter strings from the view.
 * Those commands show or hide the delete confirmation, send add, edit and delete requests through
 * the core, close the window, or run an address search whose result is copied into EditCustomer.
 * Failures are logged and shown through ErrorMessage.
 */
namespace QualaTix.ViewModels
{
  using System;
  using QualaTix.Assist;
  using QualaTix.Common;
  using QualaTix.Core;
  using QualaTix.KtCallManager.Transport;
  using QualaTix.Models;

  public class CustomerEditWindowVM : BaseViewModel
  {
    /// <summary>
    /// 변수 선언부 ----------------------------------------------------------
    /// </summary>

    /// <summary>
    /// IsShowDeleteCheck
    /// </summary>
    private bool _IsShowDeleteCheck = false;

    /// <summary>
    /// ErrorMessage
    /// </summary>
    private string _ErrorMessage;

    /// <summary>
    /// EditCustomer
    /// </summary>
    private Customer _EditCustomer;

    /// <summary>
    /// IsEditMode
    /// </summary>
    public bool IsEditMode
    {
      get
      {
        // Read from the core on every get rather than stored, and this class raises no change
        // notification for it.
        return BrideVexCore.Instance.IsEditModeWindow;
      }
    }

    /// <summary>
    /// IsShowDeleteCheck
    /// </summary>
    public bool IsShowDeleteCheck
    {
      get { return this._IsShowDeleteCheck; }
      set
      {
        this._IsShowDeleteCheck = value;
        this.OnPropertyChanged("IsShowDeleteCheck");
      }
    }

    /// <summary>
    /// ErrorMessage
    /// </summary>
    public string ErrorMessage
    {
      get { return this._ErrorMessage; }
      set
      {
        this._ErrorMessage = value;
        this.OnPropertyChanged("ErrorMessage");
      }
    }

    /// <summary>
    /// EditCustomer
    /// </summary>
    public Customer EditCustomer
    {
      get { return this._EditCustomer; }
      set
      {
        this._EditCustomer = value;
        this.OnPropertyChanged("EditCustomer");
      }
    }

    /// <summary>
    /// CustomerEditWindowVM 생성자
    /// </summary>
    public CustomerEditWindowVM()
    {
      // The core's edit-mode flag and EditingCustomer must already be set before this view model
      // is constructed; otherwise an empty Customer is created for adding.
      if (BrideVexCore.Instance.IsEditModeWindow)
      {
        this.EditCustomer = BrideVexCore.Instance.EditingCustomer;
      }
      else
      {
        this.EditCustomer = new Customer();
      }
    }

    /// <summary>
    /// 버튼 클릭 액션
    /// </summary>
    /// <param name="obj">CommandParameter에서 넘어온 파라미터</param>
    protected override void ButtonAction(string obj)
    {
      base.ButtonAction(obj);

      switch(obj)
      {
        // "Delete" only shows the confirmation prompt and "DeleteCanel" hides it; the delete
        // request is sent only on "DeleteOK".
        case "Delete": this.IsShowDeleteCheck = true; break;
        case "DeleteCanel": this.IsShowDeleteCheck = false; break;
        case "DeleteOK":
        case "Edit":
        case "Add":
          // The window closes only when the server call returns without an exception; on failure
          // it stays open, and the error is logged and shown.
          bool shouldClose = false;
          string message = string.Empty;
          try
          {
            // Only Add runs CheckValid; Edit and DeleteOK call the core without it.
            if (obj == "Add")
            {
              message = "추가";
              // When validation fails, CheckValid has already set ErrorMessage, shouldClose stays
              // false, and the window remains open.
              if (this.CheckValid())
              {
                BrideVexCore.Instance.AddOrEditCustomer(this.EditCustomer);
                shouldClose = true;
              }
            }

            if (obj == "Edit")
            {
              message = "수정";
              BrideVexCore.Instance.AddOrEditCustomer(this.EditCustomer);
              shouldClose = true;
            }

            if (obj == "DeleteOK")
            {
              message = "삭제";
              BrideVexCore.Instance.DeleteCustomer(this.EditCustomer);
              shouldClose = true;
            }
          }
          catch (RestApiException rex)
          {
            // A RestApiException shows the server's own message, while any other exception shows
            // the generic resource text and logs the full exception.
            Logger.Error("고객정보 {0} 오류 Code : {1}, Message : {2}", message, rex.Code, rex.Message);
            this.ErrorMessage = rex.Message;
          }
          catch (Exception ex)
          {
            Logger.Error("고객정보 {0} 오류 Message : {1}", message, ex.ToString());
            this.ErrorMessage = QualaTix.ViewModels.Properties.Resources.SystemErrorMessage;
          }

          if (shouldClose)
          {
            this.WindowClose();
          }
          return;

        case "Close": this.WindowClose(); return;
        case "SearchAddress":
          // The search string is cleared before the search window is requested.
          BrideVexCore.Instance.SearchAddressString = string.Empty;

          // The lines after this read SelectedAddressInfo, so they expect the search window to
          // have set it by the time this call returns.
          WindowManager.RequestShowWindow(typeof(OrderAddressSearchWindowVM), typeof(MainWindowVM), true);

          try
          {
            if (BrideVexCore.Instance.SelectedAddressInfo != null)
            {
              // The selection is replaced by the result of GetAddressCode before its fields are
              // copied, so the address code and lat/lng come from that call.
              BrideVexCore.Instance.SelectedAddressInfo = BrideVexCore.Instance.GetAddressCode(BrideVexCore.Instance.SelectedAddressInfo);
              EditCustomer.CustomerJibunAddress = BrideVexCore.Instance.SelectedAddressInfo.AddressName;
              EditCustomer.CustomerAddressType = BrideVexCore.Instance.SelectedAddressInfo.AddressType;
              EditCustomer.CustomerAddressCode = BrideVexCore.Instance.SelectedAddressInfo.AddressCode;
              // Place and building names are joined with no separator and a trailing space, e.g.
              // "A" and "B" give "AB ".
              EditCustomer.CustomerJibunAddressSub = string.Format("{0}{1} ", BrideVexCore.Instance.SelectedAddressInfo.PlaceName, BrideVexCore.Instance.SelectedAddressInfo.BuildingName);
              EditCustomer.CustomerRoadAddress = BrideVexCore.Instance.SelectedAddressInfo.RoadAddressName;
              EditCustomer.CustomerLat = BrideVexCore.Instance.SelectedAddressInfo.AddressLat;
              EditCustomer.CustomerLng = BrideVexCore.Instance.SelectedAddressInfo.AddressLng;
            }

            // Raised even when nothing was selected, so bindings to EditCustomer re-read the
            // object after its fields were set.
            this.OnPropertyChanged("EditCustomer");
          }
          catch (RestApiException rex)
          {
            Logger.Error(rex.Message);
            this.ErrorMessage = rex.Message;
          }
          catch (Exception ex)
          {
            Logger.Error(ex.ToString());
            this.ErrorMessage = QualaTix.ViewModels.Properties.Resources.SystemErrorMessage;
          }
          return;
      }
    }

    /// <summary>
    /// 입력값 검증
    /// </summary>
    /// <returns>입력값이 정확하면 true, 부확실하면 false</returns>
    private bool CheckValid()
    {
      // Only the phone number is required; null or "" fails, but whitespace passes.
      if (string.IsNullOrEmpty(this.EditCustomer.CustomerTelNo))
      {
        this.ErrorMessage = "전화번호 입력은 필수 입니다.";
        return false;
      }
      return true;
    }
  }
}
