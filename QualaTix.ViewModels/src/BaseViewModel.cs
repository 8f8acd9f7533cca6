namespace QualaTix.ViewModels
{
    using System;
    using System.Windows.Input;
    using QualaTix.Common;
    using QualaTix.Core;
    using QualaTix.Models;

    /// <summary>
    /// ViewModel 기본 베이스 클래스
    /// </summary>
    public class BaseViewModel : NotifyPropertyChanged, IDisposable
    {
        #region Event Define

        /// <summary>
        /// IsSelected Change 시 발생하는 이벤트
        /// </summary> 
        internal event EventHandler IsSelectedCahgned;

        /// <summary>
        /// ViewModel 동적 윈도우에서 현재 VM에 해당 윈도우가 닫혔을 때 이벤트 발생
        /// </summary>
        internal event EventHandler OnWindowClosed;
        
        #endregion EventDefine

        #region Memver Variable

        /// <summary>
        /// 선택 여부
        /// </summary>
        private bool _IsSelected;

        /// <summary>
        /// 윈도우 닫힘 여부
        /// </summary>
        private bool _IsWindowCloseFlag;

        /// <summary>
        /// 버튼 이벤트 핸들러 커멘드
        /// </summary>
        private ICommand _ButtonCommand;

        #endregion Memver Variable

        #region Public Property

        /// <summary>
        /// 선택여부
        /// </summary>
        public bool IsSelected
        {
            // Getter has no side effects; only the setter raises change notification, the
            // selection event and the reload.
            get { return this._IsSelected; }
            set
            {
                // No equality check, so setting the same value again still notifies, raises
                // IsSelectedCahgned and, when true, queues another AcyncInitializeData.
                this._IsSelected = value;
                // The order is: property notification, then IsSelectedCahgned, then the queued
                // reload.
                this.OnPropertyChanged(nameof(this.IsSelected));

                this.IsSelectedCahgned?.Invoke(this, new EventArgs());

                if (value)
                {
                    // The reload is queued from a worker task and then marshalled back to the UI
                    // thread, so it runs after the current call returns, not inline in the setter.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // Requires Application.Current to exist; AcyncInitializeData always runs
                        // on the dispatcher thread and may touch bound properties.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            this.AcyncInitializeData();
                        });
                    });
                }
            }
        }

        /// <summary>
        /// 윈도우 닫힘 여부
        /// </summary>
        public bool IsWindowCloseFlag
        {
            get { return this._IsWindowCloseFlag; }
            set
            {
                // Setting false also raises OnWindowClosed, since the event fires on every
                // assignment regardless of value.
                this._IsWindowCloseFlag = value;
                this.OnPropertyChanged(nameof(this.IsWindowCloseFlag));

                this.OnWindowClosed?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// 태스크 바 로고 경로
        /// </summary>
        public string TaskBarLogoPath
        {
            get
            {
                // File.Exists returns false for a null path, so a missing shop, logo set or path
                // falls through to null without throwing.
                if (System.IO.File.Exists(this.ShopInfo?.LogoImgUrls?.Logo128Path))
                {
                    // The path is returned only when a file exists there, so the view never gets a
                    // path to a missing logo.
                    return this.ShopInfo.LogoImgUrls.Logo128Path;
                }

                return null;
            }
        }

        /// <summary>
        /// 버튼 이벤트 핸들러 커멘드
        /// </summary>
        public ICommand ButtonCommand
        {
            get
            {
                // Created once on first read so every binding shares the same command instance.
                if (this._ButtonCommand == null)
                {
                    // The command parameter string is passed unchanged to ButtonAction, so buttons
                    // are told apart only by that string.
                    this._ButtonCommand = new RelayCommand<string>((obj) =>
                    {
                        this.ButtonAction(obj);
                    });
                }

                return this._ButtonCommand;
            }
        }

        /// <summary>
        /// 샵 정보
        /// </summary>
        public ShopInfo ShopInfo
        {
            // Not cached: each read goes to the core singleton, so it reflects whatever shop info
            // the core holds at that moment.
            get { return BrideVexCore.Instance.ShopInfo; }
        }

        #endregion Public Property

        #region Constructor

        /// <summary>
        /// 기본생성자
        /// </summary>
        public BaseViewModel()
        {
            // GetType gives the runtime type, so the log names the derived view model even from
            // the base constructor.
            Logger.Debug("{0} ViewModel Initialize", this.GetType());
            // Runs during base construction, before derived constructors and field setup finish;
            // the deferred dispatcher call is what lets overrides of AcyncInitializeData see a
            // fully built object.
            this.IsSelected = true;
        }

        #endregion Constructor

        #region Public Function

        /// <summary>
        /// 데이터 초기화 함수
        /// </summary>
        public virtual void AcyncInitializeData()
        {
        }

        /// <summary>
        /// 객체 Dispose
        /// </summary>
        public virtual void Dispose()
        {
            // The base only logs. Overrides hold any real cleanup.
            Logger.Debug("{0} Dispose!", this.GetType());
        }

        /// <summary>
        /// 버튼 이벤트 핸들러
        /// </summary>
        /// <param name="obj">버튼 콜백</param>
        protected virtual void ButtonAction(string obj)
        {
            // Logs every button string, including ones that no override handles.
            Logger.Debug("ButtonAction : {0}", obj);
        }

        /// <summary>
        /// 클립보드에 문자열 복사 (WPF Clipboard.SetText, STA 스레드에서 호출): the one clipboard
        /// write of the order list's column copy.
        /// </summary>
        /// <param name="text">복사할 문자열</param>
        protected void SetClipboardText(string text)
        {
            // WPF's Clipboard.SetText throws for a null string, so callers must pass text.
            System.Windows.Clipboard.SetText(text);
        }

        /// <summary>
        /// 윈도우 종료
        /// </summary>
        public void WindowClose()
        {
            // Only raises OnWindowClosed; whoever listens to that event does the actual closing.
            this.IsWindowCloseFlag = true;
        }

        #endregion Public Function
    }
}
