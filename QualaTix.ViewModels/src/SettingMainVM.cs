namespace QualaTix.ViewModels
{
  using System.Collections.ObjectModel;
  using System.Linq;

  /// <summary>
  /// Settings window that keeps one view model per settings page in ViewModels and marks the shown
  /// page by IsSelected.
  /// </summary>
  public class SettingMainVM : BaseViewModel
  {
    /// <summary>
    /// 설정창 바인더 리스트
    /// </summary>
    public ObservableCollection<BaseViewModel> ViewModels
    {
      // Get-only, so the collection instance never changes. Pages are only added and are reused
      // when shown again, so a page keeps its state across switches.
      get
      {
        return this._ViewModels;
      }
    }

    /// <summary>
    /// 변수 선언부 ----------------------------------------------------------
    /// </summary>

    /// <summary>
    /// 설정창 바인더 리스트
    /// </summary>
    private ObservableCollection<BaseViewModel> _ViewModels = new ObservableCollection<BaseViewModel>();

    /// <summary>
    /// SettingMainVM 클래스 생성자
    /// </summary>
    public SettingMainVM()
    {
      this.IsSelectedCahgned += this.SettingMainVM_IsSelectedCahgned;
      // The caller ID page opens first when that option is on, otherwise the general page.
      if (Properties.Settings.Default.IsUseKTCallManager == true)
      {
        this.SelectedShowViewModel(typeof(CidSettingVM));
      }
      else
      {
        this.SelectedShowViewModel(typeof(MainSettingVM));
      }
    }

    public override void AcyncInitializeData()
    {
      base.AcyncInitializeData();

      // Picks the first page already marked selected; only a MainSettingVM page is set to selected
      // again here.
      var vm = this.ViewModels.FirstOrDefault(item => item.IsSelected);
      if (vm != null)
      {
        if (vm.GetType() == typeof(MainSettingVM))
        {
          vm.IsSelected = true;
        }
      }
    }

    /// <summary>
    /// 버튼 클릭 액션
    /// </summary>
    /// <param name="obj">CommandParameter에서 넘어온 파라미터</param>
    protected override void ButtonAction(string obj)
    {
      base.ButtonAction(obj);

      // Each case returns after switching pages. An unknown command leaves the current selection
      // unchanged.
      switch (obj)
      {
        case "CidSetting":
          this.SelectedShowViewModel(typeof(CidSettingVM));
          return;

        case "MainSetting":
          this.SelectedShowViewModel(typeof(MainSettingVM));
          return;

        case "PrintSetting":
          this.SelectedShowViewModel(typeof(PrintSettingVM));
          return;

        case "RemoteSupport":
          this.SelectedShowViewModel(typeof(RemoteSupportVM));
          return;

        case "UpdateHistory":
          this.SelectedShowViewModel(typeof(UpdateHistoryVM));
          return;

        case "AlterPassword":
          this.SelectedShowViewModel(typeof(ModifyPasswordVM));
          return;

        case "OrderInterwork":
          this.SelectedShowViewModel(typeof(OrderInterworkVM));
          return;

        case "MenuManagement":
          this.SelectedShowViewModel(typeof(MenuManagementVM));
          return;

        case "OriginManagement":
          this.SelectedShowViewModel(typeof(OriginManagementVM));
          return;

        case "CustomerManagement":
          this.SelectedShowViewModel(typeof(CustomerManagementVM));
          return;
      }
    }

    /// <summary>
    /// 저장된 ViewModel을 리스트에서 찾거나 없으면 생성하고 ViewModels리스트에 추가하고, 넘겨진 Type의 ViewModel은 IsSelected를 true 나머지 ViewModel은 IsSelected를 False
    /// </summary>
    /// <param name="viewModelType">현재 선택된 ViewModel Type</param>
    private void SelectedShowViewModel(System.Type viewModelType)
    {
      // Clears every page first so that at most one page stays selected after this call.
      foreach (var item in this.ViewModels)
      {
        item.IsSelected = false;
      }

      // Matches the exact runtime type, so a type derived from a listed page gets an instance of
      // its own.
      var viewModel = this.ViewModels.FirstOrDefault(item => item.GetType() == viewModelType);

      // A page created here is not marked selected again: BaseViewModel's constructor has already
      // selected it.
      if (viewModel == null)
      {
        // The type must derive from BaseViewModel and have a public parameterless constructor, or
        // the creation or cast throws.
        viewModel = (BaseViewModel)System.Activator.CreateInstance(viewModelType);
        this.ViewModels.Add(viewModel);
        return;
      }

      viewModel.IsSelected = true;
    }

    /// <summary>
    /// SettingMainVM_IsSelectedCahgned
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">EventArgs</param>
    private void SettingMainVM_IsSelectedCahgned(object sender, System.EventArgs e)
    {
      // When this settings window stops being selected, the order link page's InstalledCheckFlag
      // is reset, if that page was ever opened.
      if (!this.IsSelected)
      {
        // Uses the same exact-type match as SelectedShowViewModel, so only a page whose runtime
        // type is OrderInterworkVM is found.
        var viewModel = this.ViewModels.FirstOrDefault(item => item.GetType() == typeof(OrderInterworkVM)) as OrderInterworkVM;

        if (viewModel != null)
        {
          viewModel.InstalledCheckFlag = false;
        }
      }
    }

    /// <summary>
    /// Dispose - 설정창을 빠져나갈때 ViewModel 정리
    /// </summary>
    public override void Dispose()
    {
      // The pages are disposed after the base disposal, and they stay in ViewModels afterwards.
      base.Dispose();

      // Every page created during this session is disposed with the window, including pages that
      // are not selected.
      foreach (var viewModel in this.ViewModels)
      {
        viewModel.Dispose();
      }
    }
  }
}
