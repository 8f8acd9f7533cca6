/*
 * Runs the login window: the constructor restores saved options and decrypted credentials, and
 * AcyncInitializeData adjusts service addresses, reads the assembly version, deletes old log files
 * and can start an auto-login retry loop. Login checks the input, gathers the host name, MAC and
 * first IPv4 address, and signs in through BrideVexCore. It then saves settings and compares the
 * server's client version with the running assembly, which may launch the update manager and shut
 * down. Otherwise it opens the first-login or main window. Failures become LoginErrorMessage, and
 * _isSuccessLogin tells the auto-login loop when to stop.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    public class LoginWindowVM : BaseViewModel
    {
        /// <summary>
        /// Set to true only by a successful Login and never reset here; the auto-login loop reads
        /// it after each attempt to decide whether to retry.
        /// </summary>
        private bool _isSuccessLogin;

        #region Properties
        #region 기본탭

        private bool _IsSaveLoginData;

        /// <summary>
        /// 로그인 정보를 저장 여부를 가져오거나 설정합니다.
        /// </summary>
        public bool IsSaveLoginData
        {
            get => _IsSaveLoginData;
            set
            {
                _IsSaveLoginData = value;
                OnPropertyChanged(nameof(IsSaveLoginData));
            }
        }

        private bool _IsAutoLogin;

        /// <summary>
        /// 자동 로그인 여부를 가져오거나 설정합니다.
        /// </summary>
        public bool IsAutoLogin
        {
            get => _IsAutoLogin;
            set
            {
                _IsAutoLogin = value;
                OnPropertyChanged(nameof(IsAutoLogin));
            }
        }

        /// <summary>
        /// Set to true when Enter is pressed in the ID box so the view can move focus to the
        /// password box; nothing here sets it back to false.
        /// </summary>
        private bool _IsPasswordFocus;

        public bool IsPasswordFocus
        {
            get => _IsPasswordFocus;
            set
            {
                _IsPasswordFocus = value;
                OnPropertyChanged(nameof(IsPasswordFocus));
            }
        }

        /// <summary>
        /// Turned off for the whole auto-login retry loop and turned back on when the loop ends,
        /// whether or not a login succeeded.
        /// </summary>
        private bool _IsLoginButtonEnabled;

        public bool IsLoginButtonEnabled
        {
            get => _IsLoginButtonEnabled;
            set
            {
                _IsLoginButtonEnabled = value;
                OnPropertyChanged(nameof(IsLoginButtonEnabled));
            }
        }

        /// <summary>
        /// Holds Major.Minor.Build of the executing assembly, filled in AcyncInitializeData and
        /// sent to the server by Login, so a Login before initialization sends null.
        /// </summary>
        private string _CurrentVersion;

        public string CurrentVersion
        {
            get => _CurrentVersion;
            set
            {
                _CurrentVersion = value;
                OnPropertyChanged(nameof(CurrentVersion));
            }
        }
        #endregion

        private string _InputId;

        public string InputId
        {
            get => _InputId;
            set
            {
                _InputId = value;
                OnPropertyChanged(nameof(InputId));
            }
        }

        private string _InputPassword;

        public string InputPassword
        {
            get => _InputPassword;
            set
            {
                _InputPassword = value;
                OnPropertyChanged(nameof(InputPassword));
            }
        }

        private string _LoginErrorMessage;

        /// <summary>
        /// 로그인 에러메시지를 가져오거나 설정합니다.
        /// </summary>
        public string LoginErrorMessage
        {
            get => _LoginErrorMessage;
            set
            {
                _LoginErrorMessage = value;
                OnPropertyChanged(nameof(LoginErrorMessage));
            }
        }

        /// <summary>
        /// 로그인 이미지 경로를 가져옵니다.
        /// </summary>
        public string LoginLogoPath
        {
            get
            {
                // Returns the stored path only if the file still exists, so a removed logo gives
                // null rather than a broken path; Login stores this value from the shop info.
                if (!string.IsNullOrEmpty(Settings.Default.LastLogoLoginPath) && File.Exists(Settings.Default.LastLogoLoginPath))
                    return Settings.Default.LastLogoLoginPath;

                return null;
            }
        }

        /// <summary>
        /// 로그인 배경색상을 가져옵니다.
        /// </summary>
        public string LoginBgColor
        {
            get
            {
                // An empty stored color is turned into null.
                if (!string.IsNullOrEmpty(Settings.Default.LastLoginBgColor))
                    return Settings.Default.LastLoginBgColor;
                return null;
            }
        }

        private ICommand _TextBoxCommand;

        /// <summary>
        /// TextBox Command를 가져옵니다.
        /// </summary>
        public ICommand TextBoxCommand => _TextBoxCommand ?? (_TextBoxCommand = new RelayCommand<string>(obj => TextBoxCommandAction(obj)));

        private ICommand _ClosedCommand;
        /// <summary>
        /// Closed Command를 가져옵니다.
        /// </summary>
        public ICommand ClosedCommand => _ClosedCommand ?? (_ClosedCommand = new RelayCommand<object>(obj => ClosedAction()));

        #endregion

        public LoginWindowVM()
        {
            // Starts the local time update on a background task and does not wait for it, so the
            // constructor continues at once.
            Task.Factory.StartNew(() => BrideVexCore.Instance.UpdateLocalTime());

            // Settings.Upgrade runs only while IsUpgrade is false; saving the flag as true makes
            // later launches skip it.
            if (!Settings.Default.IsUpgrade)
            {
                Settings.Default.Upgrade();
                Settings.Default.IsUpgrade = true;
                Settings.Default.Save();
            }

            IsSaveLoginData = Settings.Default.IsSaveLoginData;
            IsAutoLogin = Settings.Default.IsAutoLogin;

            // Each decryption has its own try so a bad stored ID does not block the password, and
            // a failure just leaves that field unset.
            if (IsSaveLoginData)
            {
                try
                {
                    InputId = StringConverter.ToDecrypt(Settings.Default.LoginId);
                }
                catch {}

                try
                {
                    InputPassword = StringConverter.ToDecrypt(Settings.Default.LoginPassword);
                }
                catch {}
            }
        }

        /// <summary>
        /// 비동기 초기화를 수행합니다.
        /// </summary>
        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            // Major versions 5 and 6 cover Windows XP through 8.1; on these both map addresses
            // have every "https:" replaced with "http:", and the change is saved below.
            if (Environment.OSVersion.Version.Major == 5 || Environment.OSVersion.Version.Major == 6)
            {
                Settings.Default.MapDevAddress = Settings.Default.MapDevAddress.Replace("https:", "http:");
                Settings.Default.MapReleaseAddress = Settings.Default.MapReleaseAddress.Replace("https:", "http:");
            }

            // The API always uses the release address, and MapUrl is taken from the release map
            // address after the scheme change above.
            BrideVexCore.Instance.SetApiAddress(Settings.Default.ApiReleaseAddress);
            Settings.Default.MapUrl = Settings.Default.MapReleaseAddress;
            Settings.Default.Save();

            var version = Assembly.GetExecutingAssembly().GetName().Version;
            CurrentVersion = $"{version.Major}.{version.Minor}.{version.Build}";

            // Deletes .log files whose name holds a date older than seven whole days in characters
            // 8 to 15, read as yyyyMMdd.
            var logDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "Logs");
            if (logDir.Exists)
            {
                var files = logDir.GetFiles();
                for (var i = 0; i < files.Length; i++)
                {
                    var file = files[i];

                    if (file.Extension.ToUpper() != ".LOG")
                        continue;

                    try
                    {
                        var ci = new CultureInfo("ko-KR", true);
                        // A name shorter than 16 characters or without a valid date there throws,
                        // the empty catch swallows it, and the file is kept.
                        var diff = DateTime.Now - DateTime.ParseExact(file.Name.Substring(8, 8), "yyyyMMdd", ci);

                        // TotalDays is truncated, so a file dated 7.9 days ago gives 7 and is
                        // kept, while 8.2 days gives 8 and is deleted.
                        var totals = (int)diff.TotalDays;
                        if (totals > 7)
                        {
                            file.Delete();
                        }
                    }
                    catch
                    {
                    }
                }
            }

            IsLoginButtonEnabled = true;

            #region 자동로그인
            //자동로그인
            if (IsAutoLogin)
            {
                // Auto-login runs up to six attempts off the UI thread, each Login run
                // synchronously on the dispatcher, with 10 seconds between attempts: five failures
                // wait 50 seconds in total, and a sixth failure ends the loop without another
                // message or wait.
                Task.Factory.StartNew(() =>
                {
                    IsLoginButtonEnabled = false;

                    int count = 1;
                    while (count <= 6)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Login();
                        });

                        if (_isSuccessLogin)
                            break;

                        if (count == 6)
                            break;

                        Logger.Error("로그인 실패! 재시도 ({0}/6)", count);
                        // This retry message replaces whatever error Login just set; an empty ID
                        // or password is retried unchanged because Login only returns with a
                        // message.
                        LoginErrorMessage = string.Format("로그인 실패! 재시도 ({0}/6)", count);

                        Thread.Sleep(10000);
                        count++;
                    }

                    IsLoginButtonEnabled = true;
                });
            }
            #endregion
        }

        /// <summary>
        /// ButtonAction(Command 버튼을 클릭했을때)이 발생했을때 호출합니다.
        /// </summary>
        /// <param name="obj">버튼 이름</param>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);
            switch (obj)
            {
                case "Login":
                    Login();
                    break;
                // Closes the window and then shuts down the whole application.
                case "Close":
                    WindowClose();
                    Application.Current.Shutdown();
                    break;
            }
        }

        #region 텍스트 박스 이벤트
        /// <summary>
        /// 텍스트 박스 작업을 합니다.
        /// </summary>
        /// <param name="obj">동작이름</param>
        private void TextBoxCommandAction(string obj)
        {
            Logger.Debug("TextBoxCommand {0} 동작을 감지했습니다.", obj);
            // Only "IdEnter" and "PasswordEnter" do anything; any other value is only logged.
            switch (obj)
            {
                case "IdEnter":       //Id 텍스트박스에서 엔터를 눌렀을 때
                    IsPasswordFocus = true;
                    break;
                case "PasswordEnter": //Password 텍스트박스에서 엔터를 눌렀을 때
                    Login();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 윈도우가 종료(닫힘) 되었을때 호출합니다.
        /// </summary>
        private void ClosedAction()
        {
            // Runs when the window has closed, releasing the view model.
            Dispose();
        }

        /// <summary>
        /// Returns the MAC of the first reported adapter as a hex string without separators; if
        /// that is empty, it takes the first adapter that is not loopback and is up, and returns an
        /// empty string when none qualifies.
        /// </summary>
        private static string GetMacAddress()
        {
            var adapters = NetworkInterface.GetAllNetworkInterfaces();
            var str = NetworkInterface.GetAllNetworkInterfaces()[0].GetPhysicalAddress().ToString();

            if (!string.IsNullOrEmpty(str))
                return str;

            for (var i = 0; i < adapters.Length; i++)
            {
                var mac = adapters[i];

                if (mac.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    if (string.IsNullOrEmpty(str))
                    {
                        if (mac.OperationalStatus == OperationalStatus.Up)
                        {
                            str = mac.GetPhysicalAddress().ToString();
                            break;
                        }
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// 로그인을 합니다.
        /// </summary>
        public void Login()
        {
            // The ID is checked before the password, and each check only sets a message and
            // returns.
            if (string.IsNullOrEmpty(InputId))
            {
                LoginErrorMessage = "아이디를 입력하여 주세요.";
                return;
            }

            if (string.IsNullOrEmpty(InputPassword))
            {
                LoginErrorMessage = "비밀번호를 입력하여 주세요.";
                return;
            }

            try
            {
                // ip stays null when the host has no IPv4 address; the first IPv4 address in the
                // host entry is used.
                string ip = null;
                string hostName = Dns.GetHostName();
                string localMac = GetMacAddress();
                var addresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;

                for (var i = 0; i < addresses.Length; i++)
                {
                    var address = addresses[i];
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ip = address.ToString();
                        break;
                    }
                }

                // Everything after this call runs only if it returns without throwing; any
                // exception goes to the catch blocks at the end.
                BrideVexCore.Instance.Login(InputId, InputPassword, ip, localMac, hostName, CurrentVersion,
                    Settings.Default.DefaultWord);

                // Credentials are stored encrypted only when saving is on; turning it off does not
                // clear values stored before.
                if (IsSaveLoginData)
                {
                    Settings.Default.LoginId = StringConverter.ToEncrypt(InputId);
                    Settings.Default.LoginPassword = StringConverter.ToEncrypt(InputPassword);
                }

                Settings.Default.IsSaveLoginData = IsSaveLoginData;
                Settings.Default.IsAutoLogin = IsAutoLogin;
                // Logo path and background color are saved so that LoginLogoPath and LoginBgColor
                // show them on the next launch, before any login.
                Settings.Default.LastLogoLoginPath = ShopInfo.LogoImgUrls.LogoLoginPath;
                Settings.Default.LastLoginBgColor = ShopInfo.LogoImgUrls.BgColor;
                Settings.Default.Save();

                var version = Assembly.GetExecutingAssembly().GetName().Version;
                var nowVersion = BrideVexCore.Instance.ShopInfo.ClientVersion;

                // Without version information from the server the update check is skipped and
                // the sign-in goes on.
                if (nowVersion != null && !string.IsNullOrEmpty(nowVersion.ClientVersion) &&
                    !string.IsNullOrEmpty(nowVersion.ClientVersionUpdateUrl))
                {
                    var split = nowVersion.ClientVersion.Split('.');
                    var incomingVersion = new Version(Convert.ToInt32(split[0]), Convert.ToInt32(split[1]),
                        Convert.ToInt32(split[2]), 0);

                    // When NonUpdate.nts exists next to the executable, every update step below is
                    // skipped; the check only logs it here.
                    var nonUpdate = File.Exists(AppDomain.CurrentDomain.BaseDirectory + "NonUpdate.nts");

                    if (nonUpdate)
                        Logger.Info("자동 업데이트 로직 건너뜀.");

                    bool isDotNet45andLater;
                    using (var ndpKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full"))
                    {
                        // A Release value of 378389 or more in this key means .NET Framework 4.5
                        // or later; a missing key or value counts as older.
                        isDotNet45andLater = ndpKey != null && ndpKey.GetValue("Release") != null && (int)ndpKey.GetValue("Release") >= 378389;
                    }

                    // Without .NET 4.5 on anything but XP, the install alert is shown; the
                    // application then shuts down only when an update is due and not suppressed,
                    // otherwise login goes on.
                    if (!isDotNet45andLater && BrideVexCore.Instance.GetWindowsVersion().ToUpper() != "WINDOWS XP")
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            WindowManager.RequestShowWindow(typeof(DotNetInstallAlertWindowVM), typeof(LoginWindowVM),
                                true);
                        });

                        // Because this matches the test below, falling through from this branch
                        // means no update is due, so the update path below runs only with .NET 4.5
                        // or on XP.
                        if (version.CompareTo(incomingVersion) < 0 && !nonUpdate)
                        {
                            Application.Current.Shutdown();
                            return;
                        }
                    }

                    if (version.CompareTo(incomingVersion) < 0 && !nonUpdate)
                    {
                        Logger.Info("자동 업데이트 로직 시작!");

                        // The alert title uses the shop's PlanetName when it is present, and a
                        // default title otherwise.
                        BrideVexCore.Instance.AlertMessage = string.Format("{0}\r\n\r\n최신버전의 프로그램으로\r\n업데이트 해야합니다.",
                            string.IsNullOrEmpty(ShopInfo?.LogoImgUrls?.PlanetName) ? "매장 프로그램 업데이트" : ShopInfo.LogoImgUrls.PlanetName + " 업데이트");

                        WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(LoginWindowVM), true);

                        // Without the update manager the user is told and Login returns, leaving
                        // the login window open and _isSuccessLogin false.
                        if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + Settings.Default.UpdateManagerName))
                        {
                            BrideVexCore.Instance.AlertMessage = "업데이트 프로그램이 없습니다.";
                            WindowManager.RequestShowWindow(typeof(AlertWindowVM), typeof(LoginWindowVM), true);
                            return;
                        }

                        Logger.Info("자동 업데이트 프로그램 실행");

                        Uri updateUri;
                        // An update URL that is not absolute is only logged; Login returns without
                        // a message to the user and without closing the window.
                        if (!Uri.TryCreate(nowVersion.ClientVersionUpdateUrl, UriKind.Absolute, out updateUri))
                        {
                            Logger.Error("업데이트 주소가 올바르지 않습니다. : {0}", nowVersion.ClientVersionUpdateUrl);
                            return;
                        }

                        // The URL is wrapped in quotes so it reaches the update manager as one
                        // argument, and the application shuts down once it is started.
                        Process.Start(AppDomain.CurrentDomain.BaseDirectory + Settings.Default.UpdateManagerName, "\"" + updateUri.AbsoluteUri + "\"");
                        Application.Current.Shutdown();
                        return;
                    }
                }

                // A shop still on its initial password is sent to the password change window
                // instead of the main window.
                if (BrideVexCore.Instance.ShopInfo.ShopInitialPasswordYn)
                    WindowManager.RequestShowWindow(typeof(FirstLoginWindowVM), null, false);  //최초 로그인일 때 비밀번호 변경창 열기
                else
                    WindowManager.RequestShowWindow(typeof(MainWindowVM), null, false);        //메인창 열기

                // The flag is set before the window closes so the auto-login loop sees success and
                // stops.
                _isSuccessLogin = true;
                WindowClose();
            }
            catch (RestApiException ex)
            {
                Logger.Error("로그인 실패 Code : {0}, Message : {1}", ex.Code, ex.Message);
                LoginErrorMessage = ex.Message;
            }
            catch (WebException ex)
            {
                Logger.Error("로그인 실패 Message : {0}, {1}", ex.Message, ex);
                LoginErrorMessage = Resources.NetworkErrorMessage;
            }
            catch (Exception ex)
            {
                // Follows InnerException down to the innermost exception, so a RestApiException
                // wrapped by another layer still shows its server message.
                Exception inEx = ex;

                while (inEx.InnerException != null)
                {
                    inEx = inEx.InnerException;
                }

                // The exact type is compared, so a subclass of RestApiException found inside falls
                // through to the generic system error message.
                if (inEx.GetType() == typeof(RestApiException))
                {
                    Logger.Error("로그인 실패 Code : {0}, Message : {1}", ((RestApiException)inEx).Code, inEx.Message);
                    LoginErrorMessage = inEx.Message;
                }
                else
                {
                    Logger.Error("로그인 실패 Message : {0}, {1}", ex.Message, ex);
                    LoginErrorMessage = Resources.SystemErrorMessage;
                }
            }
        }
    }
}
