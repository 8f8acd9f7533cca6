/*
 * Backs the order-interwork settings screen, turning Baemin, Yogiyo and print/serial interworks on
 * or off through BrideVexCore.Instance.OrderInterwork and saving each choice to
 * Properties.Settings.Default. The constructor replays the saved flags through the property
 * setters, so the same connect and disconnect logic runs at startup. AcyncInitializeData then
 * loads credentials and shop values, reads the install state of the virtual port, Eltima and HHD,
 * and starts a background task that re-reads that state every three seconds. The task runs while
 * InstalledCheckFlag is true, and that flag is cleared when the view is deselected. ButtonAction
 * maps command strings from the view to installs, settings windows, logins and the default order
 * state.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class OrderInterworkVM : BaseViewModel
    {
        /// <summary>
        /// Shows the shop's default state for external orders. It is only ever filled from
        /// BrideVexCore.Instance.ShopInfo, so it reflects what the server reports rather than what
        /// was last requested.
        /// </summary>
        public ExternalOrderDefaultState ExternalOrderDefaultState
        {
            get => _ExternalOrderDefaultState;
            set
            {
                _ExternalOrderDefaultState = value;
                OnPropertyChanged("ExternalOrderDefaultState");
            }
        }

        /// <summary>
        /// Turning this on connects Baemin only when a sign key is present. Turning it off always
        /// disconnects. Either way the flag is saved to settings, even when no connection was made.
        /// </summary>
        public bool IsUseBaeminInterwork
        {
            get => _IsUseBaeminInterwork;
            set
            {
                _IsUseBaeminInterwork = value;

                // At construction BaeminSignKey has not been loaded yet (it is set in
                // AcyncInitializeData), so a saved true value stores the flag here without calling
                // ConnectBaemin.
                if (value == true)
                {
                    // 배민연동키가 있어야 함
                    if (string.IsNullOrEmpty(BaeminSignKey) == false)
                    {
                        BrideVexCore.Instance.OrderInterwork.ConnectBaemin(BaeminSignKey);
                    }
                }
                else
                {
                    BrideVexCore.Instance.OrderInterwork.DisconnectBaemin();
                }

                OnPropertyChanged("IsUseBaeminInterwork");
                Properties.Settings.Default.IsUseInterworkBaemin = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Turning Yogiyo on does not log in by itself; the login happens only through the
        /// "YogiyoLogin" command. Turning it off disconnects and clears the status message.
        /// </summary>
        public bool IsUseYogiyoInterwork
        {
            get => _IsUseYogiyoInterwork;
            set
            {
                _IsUseYogiyoInterwork = value;
                if (this.IsUseYogiyoInterwork == false)
                {
                    BrideVexCore.Instance.OrderInterwork.DisconnectYogiyo();
                    this.YogiyoLoginMeesage = string.Empty;
                }
                OnPropertyChanged("IsUseYogiyoInterwork");
                Properties.Settings.Default.IsUseYogiyoLogin = value;
                Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// Enabling re-reads all three install flags and connects each installed component, but
        /// only when the saved setting was false before this call. Disabling disconnects all of
        /// them. Example: the constructor loads true and assigns true, so isOldValue is true,
        /// nothing connects, and only the install checks run.
        /// </summary>
        public bool IsUsePrintInterwork
        {
            get => _IsUsePrintInterwork;
            set
            {
                _IsUsePrintInterwork = value;
                OnPropertyChanged("IsUsePrintInterwork");

                // The old setting must be read before it is overwritten on the next line;
                // otherwise isOldValue would always equal value and no connection would ever
                // start.
                bool isOldValue = Properties.Settings.Default.IsUseInterworkPrint;
                Properties.Settings.Default.IsUseInterworkPrint = value;
                Properties.Settings.Default.Save();

                if (value == true)
                {
                    // These checks also run on the self-assignments in ButtonAction, so they
                    // refresh the install flags each time.
                    this.IsVirtualPortInstall = BrideVexCore.Instance.OrderInterwork.CheckVirtualPortInstalled();
                    this.IsEltimaInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.Eltima);
                    this.IsHhdInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.HHD);

                    // 앞에서 Setting 파일을 변경하기 때문에, 비교를 migration전의 값을 저장해서 비교
                    if (this.IsVirtualPortInstall && isOldValue != value)
                    {
                        // Each component gets its own try block, so a failure to connect the
                        // virtual port does not stop Eltima or HHD from connecting. A failure is
                        // logged and reported to the user in a message box.
                        try
                        {
                            BrideVexCore.Instance.OrderInterwork.ConnectVirtualPort();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("가상포트 연결 오류 Message : {0}", e.Message);
                            RequestMainWindowVM.RequestShowMessageBox(this, "가상포트 연결에 실패하였습니다.", null);
                        }
                    }

                    if (this.IsEltimaInstall && isOldValue != value)
                    {
                        try
                        {
                            // Eltima connects with the shop's EltimaName and EltimaCode from
                            // BrideVexCore.Instance.ShopInfo; HHD below passes null for both.
                            BrideVexCore.Instance.OrderInterwork.ConnectSerialMonitoring(InterworkType.Eltima, BrideVexCore.Instance.ShopInfo.EltimaName, BrideVexCore.Instance.ShopInfo.EltimaCode);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("시리얼 모니터(Eltima) 연동 초기화 실패 : " + ex.ToString());
                            RequestMainWindowVM.RequestShowMessageBox(this, "시리얼 모니터(Eltima) 연동 초기화에 실패 하였습니다.", null);
                        }
                    }

                    if (this.IsHhdInstall && isOldValue != value)
                    {
                        try
                        {
                            BrideVexCore.Instance.OrderInterwork.ConnectSerialMonitoring(InterworkType.HHD, null, null);
                        }
                        catch (Exception e)
                        {
                            Logger.Error("HHD 시리얼 모니터링 연결 오류 Message : {0}", e.Message);
                            RequestMainWindowVM.RequestShowMessageBox(this, "시리얼 모니터링 연결에 실패하였습니다.", null);
                        }
                    }
                }
                else
                {
                    // All three disconnects share one try block, in the order HHD, Eltima, virtual
                    // port, so an exception in one skips the ones after it. Failures are only
                    // logged as a warning and the user sees no message.
                    try
                    {
                        BrideVexCore.Instance.OrderInterwork.DisconnectSerialMonitoring(InterworkType.HHD);
                        BrideVexCore.Instance.OrderInterwork.DisconnectSerialMonitoring(InterworkType.Eltima);
                        BrideVexCore.Instance.OrderInterwork.DisconnectVirtualPort();
                    }
                    catch (Exception e)
                    {
                        Logger.Warning("가상포트 or HHD 시리얼 모니터링 연결 해제 오류 Message : {0}", e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Install flags are written from the UI thread (setters and commands) and from the polling
        /// task started in AcyncInitializeData, and each write raises PropertyChanged.
        /// </summary>
        public bool IsVirtualPortInstall
        {
            get => this._IsVirtualPortInstall;
            set
            {
                this._IsVirtualPortInstall = value;
                OnPropertyChanged("IsVirtualPortInstall");
            }
        }
        public bool IsEltimaInstall
        {
            get => this._IsEltimaInstall;
            set
            {
                this._IsEltimaInstall = value;
                OnPropertyChanged("IsEltimaInstall");
            }
        }
        public bool IsHhdInstall
        {
            get => this._IsHhdInstall;
            set
            {
                this._IsHhdInstall = value;
                OnPropertyChanged("IsHhdInstall");
            }
        }
        

        /// <summary>
        /// 상점 코드가 추가되었는지 아닌지 확인할때 사용
        /// </summary>
        public bool IsUseSncDeliveryShop
        {
            // Only stores and saves the flag; no connection call is made here.
            get => _IsUseSncDeliveryShop;
            set
            {
                _IsUseSncDeliveryShop = value;
                OnPropertyChanged("IsUseSncDeliveryShop");

                Properties.Settings.Default.IsUseSncDeliveryShop = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The setter does not save the key. It reaches ShopInfo and settings only through the
        /// "BaeminSignKeySave" command.
        /// </summary>
        public string BaeminSignKey
        {
            get => _BaeminSignKey;
            set
            {
                _BaeminSignKey = value;
                OnPropertyChanged("BaeminSignKey");
            }
        }
        /// <summary>
        /// Filled by decrypting the saved value in AcyncInitializeData. It is saved back,
        /// encrypted, only after a successful Yogiyo login.
        /// </summary>
        public string YogiyoId
        {
            get => _YogiyoId;
            set
            {
                _YogiyoId = value;
                OnPropertyChanged("YogiyoId");
            }
        }

        public string YogiyoPassword
        {
            get => _YogiyoPassword;
            set
            {
                _YogiyoPassword = value;
                OnPropertyChanged("YogiyoPassword");
            }
        }

        /// <summary>
        /// Holds "로그인 성공!" after a successful login, "로그인 실패" after a failed one, and is emptied on
        /// disconnect or reset.
        /// </summary>
        public string YogiyoLoginMeesage
        {
            get => _YogiyoLoginMeesage;
            set
            {
                _YogiyoLoginMeesage = value;
                OnPropertyChanged("YogiyoLoginMeesage");
            }
        }

        /// <summary>
        /// Controls the polling loop in AcyncInitializeData. It is set true just before the loop
        /// starts and false when the view stops being selected.
        /// </summary>
        public bool InstalledCheckFlag { get; set; }

        private ExternalOrderDefaultState _ExternalOrderDefaultState = ExternalOrderDefaultState.Wait;

        private bool _IsUseBaeminInterwork = false;
        private bool _IsUseYogiyoInterwork = false;
        private bool _IsUsePrintInterwork = false;

        private bool _IsVirtualPortInstall = false;
        private bool _IsEltimaInstall = false;
        private bool _IsHhdInstall = false;

        private bool _IsUseSncDeliveryShop = false;

        private string _BaeminSignKey;
        private string _YogiyoId;
        private string _YogiyoPassword;
        private string _YogiyoLoginMeesage;

        /// <summary>
        /// The selection handler is attached first so that polling can be stopped later. The saved
        /// flags are then assigned through their setters, which runs their connect and disconnect
        /// logic.
        /// </summary>
        public OrderInterworkVM()
        {
            this.IsSelectedCahgned += OrderInterworkVM_IsSelectedCahgned;

            this.IsUseBaeminInterwork = Properties.Settings.Default.IsUseInterworkBaemin;
            this.IsUseYogiyoInterwork = Properties.Settings.Default.IsUseYogiyoLogin;
            this.IsUsePrintInterwork = Properties.Settings.Default.IsUseInterworkPrint;

            this.IsUseSncDeliveryShop = Properties.Settings.Default.IsUseSncDeliveryShop;
        }

        /// <summary>
        /// Loads what the constructor cannot: credentials, the Yogiyo login state, shop info values
        /// and install flags, and then starts polling.
        /// </summary>
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            // A decrypt failure is ignored and leaves the field unchanged, which is null before
            // any value was ever saved.
            try
            {
                this.YogiyoId = Common.StringConverter.ToDecrypt(Properties.Settings.Default.YogiyoId);
            }
            catch (Exception)
            {
            }

            try
            {
                this.YogiyoPassword = Common.StringConverter.ToDecrypt(Properties.Settings.Default.YogiyoPassword);
            }
            catch (Exception)
            {
            }


            // Only the success message is set here; when not logged in the message keeps its
            // current value.
            if (BrideVexCore.Instance.OrderInterwork.IsYogiyoLogin() == true)
            {
                this.YogiyoLoginMeesage = "로그인 성공!";
            }

            // Set before the task starts; if it were false, the loop would exit on its first
            // check.
            this.InstalledCheckFlag = true;

            this.ExternalOrderDefaultState = BrideVexCore.Instance.ShopInfo.ExternalOrderDefaultState;
            this.BaeminSignKey = BrideVexCore.Instance.ShopInfo.BaeminSignKey;
            this.IsVirtualPortInstall = BrideVexCore.Instance.OrderInterwork.CheckVirtualPortInstalled();
            this.IsEltimaInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.Eltima);
            this.IsHhdInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.HHD);

            // The loop checks the flag at the start of each pass and then sleeps 3000 ms. After
            // the flag is cleared it therefore stops within about three seconds plus the time the
            // checks take.
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    if (this.InstalledCheckFlag == false)
                        break;
                    this.IsVirtualPortInstall = BrideVexCore.Instance.OrderInterwork.CheckVirtualPortInstalled();
                    this.IsEltimaInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.Eltima);
                    this.IsHhdInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.HHD);

                    System.Threading.Thread.Sleep(3000);
                }
            });
        }
        /// <summary>
        /// Dispatches command strings from the view. Any string without a case falls through to
        /// default and is ignored.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            switch (obj)
            {
                case "InstallVirtualPort":
                    try
                    {
                        // Reassigning IsUsePrintInterwork to itself reruns its setter. With print
                        // interwork on, the saved value already matches, so it refreshes the
                        // install flags without connecting; with it off, it runs the disconnect
                        // path again.
                        BrideVexCore.Instance.OrderInterwork.InstallProgram(InterworkType.VirtualPort, null, null);
                        this.IsUsePrintInterwork = this.IsUsePrintInterwork;
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, "가상포트 프로그램 설치를 실패하였습니다.", null);
                    }
                    finally
                    {
                        // Runs whether or not the install threw, so the flag always shows the
                        // state after the attempt.
                        this.IsVirtualPortInstall = BrideVexCore.Instance.OrderInterwork.CheckVirtualPortInstalled();
                    }
                    break;

                case "InstallHhd":
                    try
                    {
                        // Process.Start returns once the installer has launched, not when it
                        // finishes. The install check in finally may still report false, and the
                        // polling loop picks up the change later.
                        Process.Start(AppDomain.CurrentDomain.BaseDirectory + "ExternalPackages\\hhdspmc.exe");
                        this.IsUsePrintInterwork = this.IsUsePrintInterwork;
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, "HHD 설치를 실패하였습니다.", null);
                    }
                    finally
                    {
                        this.IsHhdInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.HHD);
                    }
                    break;

                case "InstallEltima":
                    try
                    {
                        // The installer argument is "name:code"; for example, name "A" and code
                        // "1" produce "A:1".
                        Process.Start(AppDomain.CurrentDomain.BaseDirectory + "EltimaInstaller.exe", string.Format("{0}:{1}", BrideVexCore.Instance.ShopInfo.EltimaName, BrideVexCore.Instance.ShopInfo.EltimaCode));
                        this.IsUsePrintInterwork = this.IsUsePrintInterwork;
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, "Eltima 설치를 실패하였습니다.", null);
                    }
                    finally
                    {
                        this.IsEltimaInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.Eltima);
                    }
                    break;

                case "DeleteEltimaRegistry":
                    // Unlike the install cases, this call has no try block here, so an exception
                    // leaves ButtonAction.
                    BrideVexCore.Instance.OrderInterwork.DeleteProgram(InterworkType.Eltima);
                    break;

                case "VirtualPortSettingWindow":
                    // The settings windows are requested with MainWindowVM as the owner type; the
                    // result of the window is not read here.
                    WindowManager.RequestShowWindow(typeof(VirtualPortSettingWindowVM), typeof(MainWindowVM), true);
                    break;

                case "EltimaSettingWindow":
                    WindowManager.RequestShowWindow(typeof(EltimaSettingWindowVM), typeof(MainWindowVM), true);
                    break;

                case "HhdSettingWindow":
                    WindowManager.RequestShowWindow(typeof(HhdSettingWindowVM), typeof(MainWindowVM), true);
                    break;

                // Runs the same three checks as one pass of the polling loop, on demand.
                case "InterworkReflash":
                    this.IsVirtualPortInstall = BrideVexCore.Instance.OrderInterwork.CheckVirtualPortInstalled();
                    this.IsEltimaInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.Eltima);
                    this.IsHhdInstall = BrideVexCore.Instance.OrderInterwork.CheckSerialMonitoringInstalled(InterworkType.HHD);
                    break;

                case "BaeminSignKeySave":
                    // Baemin is switched off first (which disconnects it) before the new key is
                    // stored. The user must turn it back on, and the setter then connects with the
                    // new key. The saved settings keep the new key and an off flag.
                    this.IsUseBaeminInterwork = false;
                    BrideVexCore.Instance.ShopInfo.BaeminSignKey = this.BaeminSignKey;
                    RequestMainWindowVM.RequestShowMessageBox(this, "인증키 변경 후에는\r\n배달의 민족 연동 '사용'버튼을 눌러야 합니다.", null);

                    this.IsUseBaeminInterwork = false;
                    Properties.Settings.Default.BaeminSignKey = BrideVexCore.Instance.ShopInfo.BaeminSignKey;
                    Properties.Settings.Default.IsUseInterworkBaemin = false;
                    Properties.Settings.Default.Save();
                    break;

                case "YogiyoLogin":
                    // The Yogiyo uid is created once and saved, so later logins reuse the same
                    // value.
                    if (string.IsNullOrEmpty(Properties.Settings.Default.YogiyoUid))
                    {
                        Properties.Settings.Default.YogiyoUid = Guid.NewGuid().ToString();
                        Properties.Settings.Default.Save();
                    }

                    // The result is read back through IsYogiyoLogin; the credentials are encrypted
                    // and saved only on success.
                    BrideVexCore.Instance.OrderInterwork.ConnectYogiyo(this.YogiyoId, this.YogiyoPassword, Properties.Settings.Default.YogiyoUid);
                    if (BrideVexCore.Instance.OrderInterwork.IsYogiyoLogin() == true)
                    {
                        this.YogiyoLoginMeesage = "로그인 성공!";
                        Properties.Settings.Default.YogiyoId = Common.StringConverter.ToEncrypt(this.YogiyoId);
                        Properties.Settings.Default.YogiyoPassword = Common.StringConverter.ToEncrypt(this.YogiyoPassword);
                        Properties.Settings.Default.Save();
                    }
                    else
                    {
                        this.YogiyoLoginMeesage = "로그인 실패";
                    }
                    break;

                case "YogiyoReset":
                    // Disconnects without changing IsUseYogiyoInterwork, so the toggle keeps its
                    // current value.
                    BrideVexCore.Instance.OrderInterwork.DisconnectYogiyo();
                    this.YogiyoLoginMeesage = string.Empty;
                    break;

                // These copy cases only show a toast; this method does not touch the clipboard.
                case "CopyShopIdx":
                    RequestMainWindowVM.RequestShowToastPopup(this, ToastPopupType.Complete, "클립보드에 상점 코드가 복사되었습니다.");
                    break;

                case "CopyShopBizNo":
                    RequestMainWindowVM.RequestShowToastPopup(this, ToastPopupType.Complete, "클립보드에 사업자 번호가 복사되었습니다.");
                    break;

                case "CopyUserId":
                    RequestMainWindowVM.RequestShowToastPopup(this, ToastPopupType.Complete, "클립보드에 상점 아이디가 복사되었습니다.");
                    break;

                case "ExternalOrderDefaultStateWait":
                    // Both state commands go through SetInterworkOrderState, which reads the value
                    // back from the server.
                    this.SetInterworkOrderState(ExternalOrderDefaultState.Wait);
                    break;

                case "ExternalOrderDefaultStateReceive":
                    this.SetInterworkOrderState(ExternalOrderDefaultState.Receive);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Sends the requested state, waits 100 ms, reloads the shop info and shows the state the
        /// server then reports. A RestApiException shows the server's message; any other exception
        /// shows the generic system error resource. The sleep blocks the calling thread.
        /// </summary>
        private void SetInterworkOrderState(ExternalOrderDefaultState externalOrderDefaultState)
        {
            try
            {
                BrideVexCore.Instance.SetInterworkOrderState(externalOrderDefaultState);
                System.Threading.Thread.Sleep(100);
                BrideVexCore.Instance.GetTotalShopInfo();
                this.ExternalOrderDefaultState = BrideVexCore.Instance.ShopInfo.ExternalOrderDefaultState;
            }
            catch (RestApiException e)
            {
                Logger.Error("외부연동 기본 상태 값 변경 오류 Code : {0}, Message : {1}", e.Code, e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, e.Message, "외부연동 기본 상태 값 변경 오류");
            }
            catch (Exception e)
            {
                Logger.Error("외부연동 기본 상태 값 변경 오류 Message : {0}", e.Message);
                RequestMainWindowVM.RequestShowMessageBox(this, QualaTix.ViewModels.Properties.Resources.SystemErrorMessage, "외부연동 기본 상태 값 변경 오류");
            }
        }

        /// <summary>
        /// Deselection stops the polling loop. Selecting the view again does not restart it; only
        /// another AcyncInitializeData call sets the flag and starts a new loop.
        /// </summary>
        private void OrderInterworkVM_IsSelectedCahgned(object sender, EventArgs e)
        {
            if (this.IsSelected == true)
            {
                return;
            }
            this.InstalledCheckFlag = false;
        }
    }
}
