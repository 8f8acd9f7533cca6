/*
 * Page that shows the update history list. The constructor fetches the list once through the core.
 * If the fetch throws, the error is logged, UpdateHistoryList stays null, and no message is shown
 * to the user.
 */
namespace QualaTix.ViewModels
{
  using System.Collections.ObjectModel;
  using QualaTix.Core;
  using QualaTix.Common;
  using QualaTix.Models;

  public class UpdateHistoryVM : BaseViewModel
  {
    /// <summary>
    /// 변수 선언부 ----------------------------------------------------------
    /// </summary>

    /// <summary>
    /// _UpdateHistoryList
    /// </summary>
    private ObservableCollection<UpdateHistoryData> _UpdateHistoryList;

    /// <summary>
    /// UpdateHistoryList
    /// </summary>
    public ObservableCollection<UpdateHistoryData> UpdateHistoryList
    {
      get { return this._UpdateHistoryList; }
      set
      {
        this._UpdateHistoryList = value;
        this.OnPropertyChanged("UpdateHistoryList");
      }
    }

    /// <summary>
    /// UpdateHistoryVM 생성자
    /// </summary>
    public UpdateHistoryVM()
    {
      try
      {
        // Assigning through the property raises the change notification, so a list that arrives
        // later still reaches the bindings.
        this.UpdateHistoryList = BrideVexCore.Instance.GetUpdateHistoryList();
      }
      catch(RestApiException rex)
      {
        Logger.Error("업데이트 내역 가져오기 실패 Code : {0}, Message : {1}", rex.Code, rex.Message);
      }
      catch(System.Exception ex)
      {
        Logger.Error("업데이트 내역 가져오기 실패 Message : {0}", ex.Message);
      }
    }
  }
}
