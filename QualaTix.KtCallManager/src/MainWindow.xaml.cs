using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using QualaTix.KtCallManager.Transport;

namespace QualaTix.KtCallManager
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Stays null when the window gets no arguments or an empty string.
        /// </summary>
        private string _arguments;
        private System.Windows.Forms.NotifyIcon _notifyIcon;
        /// <summary>
        /// Handlers below either check this for null or let the resulting exception reach their own
        /// catch.
        /// </summary>
        private KtCallManagerServer _ktCallManagerServer;

        public MainWindow()
        {
            InitializeComponent();
        }

        public MainWindow(string arguments = null)
        {
            InitializeComponent();

            if (string.IsNullOrEmpty(arguments) == false)
            {
                _arguments = arguments;
            }
        }

        /// <summary>
        /// Registers the COM component, subscribes to the call manager events, sets up the tray
        /// icon and loads the local page; when startup arguments are given it also starts the
        /// service channel and signs in. Any exception escaping these steps is shown in the log box
        /// rather than closing the window.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region RegisterCOM Component
                // Any class name in HKEY_CLASSES_ROOT containing "KTPCBIZ" in any letter case
                // counts as registered; the loop stops at the first match.
                var imRegisteredCOMComponent = false;

                var keys = Microsoft.Win32.Registry.ClassesRoot.GetSubKeyNames();

                for (var i = 0; i < keys.Length; i++)
                {
                    if (!keys[i].ToUpper().Contains("KTPCBIZ")) continue;

                    imRegisteredCOMComponent = true;

                    break;
                }

                if (!imRegisteredCOMComponent)
                {
                    // "runas" asks Windows for elevation, which needs UseShellExecute set to true.
                    // WaitForExit keeps the rest of the load from running before the registration
                    // has finished; if the user refuses elevation, Start throws and the outer
                    // catch shows the error.
                    using (var p = new Process())
                    {
                        p.StartInfo.FileName = "regsvr32.exe";
                        p.StartInfo.Arguments = "KTOpenAPI.dll";
                        p.StartInfo.UseShellExecute = true;
                        p.StartInfo.Verb = "runas";
                        p.Start();
                        // The exit code of regsvr32 is not read; a failed registration shows up
                        // later as the "not registered" exception from KtCallManager.
                        p.WaitForExit();
                        p.Close();
                    }
                }
                #endregion

                // Created before the events are hooked, so the tray icon exists by the time any
                // handler runs.
                _notifyIcon = new System.Windows.Forms.NotifyIcon();

                // These static events are raised by KtCallManager, so they are hooked before Login
                // further down.
                KtCallManager.KtCallManagerCIDEvent += new KtCallManager.KtCallManagerMessageEventHandler(KtCallManagerCIDEvent);
                KtCallManager.KtCallManagerInfoLogEvent += KtCallManager_KtCallManagerInfoLogEvent;
                KtCallManager.KtCallManagerErrorLogEvent += KtCallManager_KtCallManagerErrorLogEvent;

                #region Setting trayIcon
                const string iconFilename = @"pack://application:,,,/Resources/midetro_icon.ico";
                // The icon is a resource of this program.
                var iconStream = Application.GetResourceStream(new Uri(iconFilename)).Stream;
                _notifyIcon.Icon = new System.Drawing.Icon(iconStream);
                // System.Drawing.Icon reads the stream in its constructor, so the stream can be
                // closed at once.
                iconStream.Dispose();

                _notifyIcon.Visible = true;
                // The default tip; a fifth startup field replaces it further down.
                _notifyIcon.Text = @"샘플 콜매니저";

                var cm = new System.Windows.Forms.ContextMenu();
                var mi = new System.Windows.Forms.MenuItem
                {
                    Text = @"열기"
                };
                // The tray menu item and the double click both run the same three steps. Show and
                // Visibility undo the Hidden state set in Window_StateChanged, and WindowState
                // brings the window back from minimized.
                mi.Click += (click, eventArgs) =>
                {
                    Show();
                    Visibility = Visibility.Visible;
                    WindowState = WindowState.Normal;
                };

                cm.MenuItems.Add(mi);

                _notifyIcon.ContextMenu = cm;
                _notifyIcon.DoubleClick += (sender2, eventArgs) =>
                {
                    Show();
                    Visibility = Visibility.Visible;
                    WindowState = WindowState.Normal;
                };
                #endregion

                // The help page is optional: the browser is only pointed at ktApi.html when it
                // sits next to the executable.
                if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + @"\ktApi.html"))
                {
                    try
                    {
                        // Example: startup path C:\App gives file:\\\C:\App\ktApi.html.
                        webBrowser.Navigate(@"file:\\\" + System.Windows.Forms.Application.StartupPath + @"\ktApi.html");
                    }
                    catch (Exception ex)
                    {
                        SetConsoleLog(ex.ToString());
                    }
                }

                if (!string.IsNullOrEmpty(_arguments))
                {
                    // Arguments are joined with ";:;". Example: "id;:;pw;:;8080;:;Svc;:;Shop"
                    // gives id, password, port, service name and an optional display name.
                    // RemoveEmptyEntries drops empty fields, which shifts every later position.
                    var arguments = _arguments.Split(new[] { ";:;" }, StringSplitOptions.RemoveEmptyEntries);

                    // At least four fields are needed to start the channel and sign in. With
                    // fewer, neither happens, and _ktCallManagerServer stays null for the rest of
                    // the session.
                    if (arguments.Length > 3)
                    {
                        _ktCallManagerServer = new KtCallManagerServer();
                        // Convert.ToInt32 throws on a non-numeric port; the outer catch then shows
                        // the error and no sign-in is attempted.
                        _ktCallManagerServer.WcfServicePort = Convert.ToInt32(arguments[2]);
                        _ktCallManagerServer.WcfServiceName = arguments[3];
                        // The channel is set up before Login so the host can receive the result
                        // messages that follow; they go through the host's callback, which exists
                        // once the host's client has called in, so Login waits for it.
                        _ktCallManagerServer.Initialize();
                        _ktCallManagerServer.OnShow += _ktCallManagerServer_OnShow;
                        // Polling runs on a pool thread, so the window stays responsive; the await
                        // then resumes on the UI thread, so Login runs there. The loop has no time
                        // limit.
                        await System.Threading.Tasks.Task.Run(() =>
                        {
                            while (_ktCallManagerServer.WcfCallback == null)
                                System.Threading.Thread.Sleep(100);
                        });

                        // If the component is not registered, this throws; the outer catch shows
                        // the error, and the host gets no result.
                        var loginResult = KtCallManager.Login(arguments[0], arguments[1]);

                        string resultMessage;

                        #region GetLoginResult
                        // Maps each service result code to a Korean message. Any code not listed
                        // falls to default, which includes the number in the text.
                        switch (loginResult)
                        {
                            case 200:
                                resultMessage = @"로그인 성공!";
                                break;
                            case 301:
                                resultMessage = @"다른 위치에서 로그인";
                                break;
                            case 401:
                                resultMessage = @"미등록 아이디로 로그인";
                                break;
                            case 402:
                                resultMessage = @"비밀번호 오류 횟수 초과(5회 제한)";
                                break;
                            case 403:
                                resultMessage = @"임시비밀번호 로그인, 비밀번호 변경 창 표시";
                                break;
                            case 404:
                                resultMessage = @"임시비밀번호 설정";
                                break;
                            case 405:
                                resultMessage = @"비밀번호 오류";
                                break;
                            case 407:
                                resultMessage = @"접속 IP 오류";
                                break;
                            case 408:
                                resultMessage = @"미등록 PC";
                                break;
                            case 409:
                                resultMessage = @"비밀번호 유효성 오류, 비밀번호 변경 창 표시";
                                break;
                            case 410:
                                resultMessage = @"비밀번호 기간만료(비밀번호 변경창 표시)";
                                break;
                            case 411:
                                resultMessage = @"비밀번호 기간만료(비밀번호 변경창 표시하지 않음, PasswdChange 함수로 변경 필요)";
                                break;
                            case 413:
                                resultMessage = @"임시비밀번호 로그인후 비밀번호 변경";
                                break;
                            case 419:
                                resultMessage = @"비밀번호 유효성 오류로 인해 비밀번호 변경";
                                break;
                            case 420:
                                resultMessage = @"비밀번호 기간만료(사용자가 신규 비밀번호 변경)";
                                break;
                            case 500:
                                resultMessage = @"기타(HTTPS/HTTP 요청 실패)";
                                break;
                            case 1000:
                                resultMessage = @"이미 로그인 중";
                                break;
                            case 1001:
                                resultMessage = @"서버 타입 에러";
                                break;
                            case 1502:
                                resultMessage = @"협정 만료일이 지났음";
                                break;
                            case 1503:
                                resultMessage = @"인증키 유효기간이 지났음";
                                break;
                            case 1504:
                                resultMessage = @"인증키 비활성";
                                break;
                            case 1505:
                                resultMessage = @"인증키 타입이 틀림";
                                break;
                            case 1506:
                                resultMessage = @"개발 서버이나 상용 인증키, 상용 Flag일 경우";
                                break;
                            case 1507:
                                resultMessage = @"상용 서버이나 개발 인증키, 개발 Flag일 경우";
                                break;
                            case 1600:
                                resultMessage = @"네트웍오류";
                                break;
                            case 1700:
                                resultMessage = @"API 환경 정보 얻지 못함(실행되는 경로)";
                                break;
                            case 1701:
                                resultMessage = @"KTA_API.dat/KTD_API.dat 등의 data 파일 초기화 에러";
                                break;
                            case 1702:
                                resultMessage = @"PC 메모리 부족(API 생성 에러)";
                                break;
                            default:
                                resultMessage = $@"로그인 실패! [{loginResult}]";
                                break;
                        }
                        #endregion

                        // The raw code is always written to the console, whatever message is
                        // shown.
                        SetConsoleLog($@"LoginResult : {loginResult}");

                        try
                        {
                            if (_ktCallManagerServer != null)
                            {
                                // Only code 200 counts as a successful sign-in. Every other code,
                                // including 1000 (already signed in), is reported as an error log.
                                if (loginResult == 200)
                                {
                                    try
                                    {
                                        // Each callback call has its own try block, so a failed
                                        // callback does not stop the ones after it, and each
                                        // failure only reaches the console.
                                        _ktCallManagerServer.WcfCallback.SetInfoLog(resultMessage);
                                    }
                                    catch (Exception ex)
                                    {
                                        SetConsoleLog($@"SetInfoLog : {ex.Message}");
                                    }

                                    // Minimizing is queued back onto the UI thread so it runs
                                    // after Loaded has finished. The window then hides itself
                                    // through Window_StateChanged.
                                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                                    {
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            WindowState = WindowState.Minimized;
                                        });
                                    });
                                }
                                else
                                {
                                    try
                                    {
                                        _ktCallManagerServer.WcfCallback.SetErrorLog(resultMessage);
                                    }
                                    catch (Exception ex)
                                    {
                                        SetConsoleLog($@"SetErrorLog : {ex.Message}");
                                    }
                                }

                                try
                                {
                                    // The host always gets the numeric code, whether the sign-in
                                    // succeeded or failed.
                                    _ktCallManagerServer.WcfCallback.SendLoginResult(loginResult);
                                }
                                catch (Exception ex)
                                {
                                    SetConsoleLog($@"SendLoginResult : {ex.Message}");
                                }
                            }

                            // Shown locally in every case, after whichever host callbacks
                            // succeeded.
                            ShowResultMessage(resultMessage);
                        }
                        catch (Exception ex)
                        {
                            // An exception here only reaches the window.
                            ShowResultMessage(ex.ToString());
                        }
                    }

                    // A fifth field renames the tray tip and the title. It is read even when the
                    // channel branch above did not run.
                    if (arguments.Length > 4)
                    {
                        // Example: fifth field "Shop" gives "Shop 콜메니저" for both the tray tip and
                        // the title.
                        _notifyIcon.Text = arguments[4] + @" 콜메니저";
                        Title = arguments[4] + @" 콜메니저";
                    }
                }
            }
            catch (Exception ex)
            {
                ShowResultMessage(ex.ToString());
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Minimizing hides the window from the taskbar, so the only way back is through the
            // tray icon or the host's OnShow.
            if (this.WindowState == WindowState.Minimized)
            {
                Visibility = Visibility.Hidden;
            }
        }

        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Removing a new delegate works because delegates for the same method and target compare
        /// equal.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Only the CID event is unhooked. The info and error log handlers stay subscribed to
            // the static events after the window closes.
            KtCallManager.KtCallManagerCIDEvent -= new KtCallManager.KtCallManagerMessageEventHandler(KtCallManagerCIDEvent);
            if (_ktCallManagerServer != null)
            {
                _ktCallManagerServer.OnShow -= _ktCallManagerServer_OnShow;
                // The channel is disposed only when it was created, which happens only when
                // startup had four or more fields.
                _ktCallManagerServer.Dispose();
            }
        }

        private void btnLineJoin_Click(object sender, RoutedEventArgs e)
        {
            var siteName = "123456";
            // Passes a fixed site name to LineJoin. A result of 200 counts as success; any other
            // value is reported as a failure together with the code.
            var lineJoinResult = KtCallManager.LineJoin(siteName);

            string resultMessage;

            if (lineJoinResult == 200)
                resultMessage = @"회선청약 표시 성공!";
            else
                resultMessage = $@"회선청약 표시 실패! [{lineJoinResult}]";

            try
            {
                // Unlike the SMS handler, nothing is shown locally; the message only goes to the
                // host.
                if (_ktCallManagerServer != null)
                {
                    if (lineJoinResult == 200)
                        _ktCallManagerServer.WcfCallback.SetInfoLog(resultMessage);
                    else
                        _ktCallManagerServer.WcfCallback.SetErrorLog(resultMessage);
                }
            }
            catch (Exception ex)
            {
                ShowResultMessage(ex.ToString());
            }
        }

        private void btnSetMyInfo_Click(object sender, RoutedEventArgs e)
        {
            KtCallManager.SetMyInfo();
        }

        private void btnFindPasswdEx_Click(object sender, RoutedEventArgs e)
        {
            KtCallManager.FindPasswdEx();
        }

        private void btnHelpEx_Click(object sender, RoutedEventArgs e)
        {
            KtCallManager.HelpEx();
        }

        private void btnSendSms_Click(object sender, RoutedEventArgs e)
        {
            var sendSmsResult = KtCallManager.SendSMS(tbSmsCallee.Text, tbSmsMessage.Text);

            // Stays null for any code not listed below, so a null message is passed on in that
            // case.
            string resultMessage = null;

            switch (sendSmsResult)
            {
                case 0:
                    resultMessage = @"로그인 되어 있지 않음";
                    break;

                case 200:
                    resultMessage = @"서버로 요청 성공함";
                    break;

                case 4001:
                    resultMessage = @"수신번호 없음";
                    break;

                case 4002:
                    // Of all the SMS codes, only 4002 puts the number in the text.
                    resultMessage = $@"SMS 전송 실패! [{sendSmsResult}]";
                    break;

                case 4003:
                    resultMessage = @"메세지 없음";
                    break;

                case 4004:
                    resultMessage = "SMS 발신 한도 초과";
                    break;

                case 4005:
                    resultMessage = @"발신번호 오류";
                    break;

                case 4006:
                    resultMessage = @"메세지 길이 오류(최대 80bytes)";
                    break;

                case 2000:
                    resultMessage = @"서버 요청 실패";
                    break;
            }

            try
            {
                if (_ktCallManagerServer != null)
                {
                    // Only 200 goes to the info log; every other code, 0 (not signed in) included,
                    // goes to the error log.
                    if (sendSmsResult == 200)
                        _ktCallManagerServer.WcfCallback.SetInfoLog(resultMessage);
                    else
                        _ktCallManagerServer.WcfCallback.SetErrorLog(resultMessage);
                }
                else
                {
                    // Without a channel the result is shown locally; with a channel it is only
                    // sent to the host.
                    ShowResultMessage(resultMessage);
                }
            }
            catch (Exception ex)
            {
                ShowResultMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Raised by KtCallManager for each incoming call. It is shown locally first, so the number
        /// still appears on screen even if the host cannot be reached.
        /// </summary>
        private void KtCallManagerCIDEvent(string message)
        {
            ShowResultMessage($@"CID 전화 수신! 수신번호 : {message}");

            try
            {
                // Throws when the channel was never created. The catch then skips the host,
                // because of the null check, and shows the error.
                _ktCallManagerServer.WcfCallback.SetInfoLog($@"CID 전화 수신! 수신번호 : {message}");
                _ktCallManagerServer.WcfCallback.SendCidData(message);
            }
            catch (Exception ex)
            {
                if (_ktCallManagerServer != null)
                {
                    try
                    {
                        _ktCallManagerServer.WcfCallback.SetErrorLog(ex.ToString());
                    }
                    catch (Exception ex2)
                    {
                        SetConsoleLog($@"SetErrorLog : {ex2.Message}");
                    }
                }
                ShowResultMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Without a channel the message still reaches the console first; the null access then
        /// lands in the catch and is shown in the window.
        /// </summary>
        private void KtCallManager_KtCallManagerErrorLogEvent(string message)
        {
            try
            {
                SetConsoleLog(message);
                _ktCallManagerServer.WcfCallback.SetErrorLog(message);
            }
            catch (Exception ex)
            {
                ShowResultMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Same order as the error handler: console first, then the host.
        /// </summary>
        private void KtCallManager_KtCallManagerInfoLogEvent(string message)
        {
            try
            {
                SetConsoleLog(message);
                _ktCallManagerServer.WcfCallback.SetInfoLog(message);
            }
            catch (Exception ex)
            {
                ShowResultMessage(ex.ToString());
            }
        }

        public void ShowResultMessage(string message)
        {
            // Sets a control, so callers must be on the UI thread; the text box shows only the
            // latest message.
            this.SetConsoleLog(message);
            this.tbCallManagerContent.Text = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}";
        }

        public void SetConsoleLog(string message)
        {
            Console.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}");
        }

        private void btnText_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends a fixed number through the same callback an incoming call uses, without
                // involving the component.
                _ktCallManagerServer.WcfCallback.SendCidData("01012341234");
            }
            catch (Exception ex)
            {
                ShowResultMessage(ex.ToString());
            }
        }

        private void _ktCallManagerServer_OnShow(object sender, EventArgs e)
        {
            // Invoke is used because OnShow is raised by the channel, so it may not come in on the
            // UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Show();
                Visibility = Visibility.Visible;
                WindowState = WindowState.Normal;

                // Centers the window on the primary screen using ActualHeight and ActualWidth,
                // which hold the size from the last layout.
                Top = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.ActualHeight) / 2;
                Left = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.ActualWidth) / 2;

                // Setting Topmost on and then off brings the window to the front without keeping
                // it always on top.
                Topmost = true;
                System.Threading.Thread.Sleep(10);
                Topmost = false;
            });
        }

        /// <summary>
        /// Runs before every navigation, so Silent is set again for each page that is loaded.
        /// </summary>
        private void webBrowser_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // The WPF WebBrowser keeps its underlying ActiveX control private, so it is fetched by
            // reflection. Setting Silent on it suppresses script error dialogs from the loaded
            // page.
            dynamic activex = webBrowser.GetType().InvokeMember("ActiveXInstance",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.GetProperty,
                null, webBrowser, new object[] { });

            activex.Silent = true;
        }
    }
}
