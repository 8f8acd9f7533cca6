/*
 * View model for the first-login window, where the user enters a new password twice. The "Change"
 * button command checks that the two entries match, changes the password on the server, and stores
 * the new password encrypted in the settings. It then logs in with machine details and, if every
 * step succeeds, asks for the main window and closes this one. Any failure is shown through
 * Message and leaves the window open. The logo and background color come from the shared shop
 * info.
 */
namespace QualaTix.ViewModels
{
    using System;
    using QualaTix.Common;
    using QualaTix.Assist;
    using QualaTix.Core;

    /// <summary>
    /// 첫 로그인화면 ViewModel
    /// </summary>
    public class FirstLoginWindowVM : BaseViewModel
    {
        #region Memver Variable

        /// <summary>
        /// 입력 PWD
        /// </summary>
        private string _InputPassword;

        /// <summary>
        /// 입력 Re-PWD
        /// </summary>
        private string _InputRePassword;

        /// <summary>
        /// 안내창에 보여질 메시지
        /// </summary>
        private string _Messgae;

        #endregion Memver Variable

        #region Member Property

        /// <summary>
        /// 변경할 비밀번호
        /// </summary>
        public string InputPassword
        {
            get { return this._InputPassword; }
            set
            {
                this._InputPassword = value;
                this.OnPropertyChanged(nameof(this.InputPassword));
            }
        }

        /// <summary>
        /// 변경할 비밀번호 확인
        /// </summary>
        public string InputRePassword
        {
            get { return this._InputRePassword; }
            set
            {
                this._InputRePassword = value;
                this.OnPropertyChanged(nameof(this.InputRePassword));
            }
        }

        /// <summary>
        /// 안내창에 보여질 메시지
        /// </summary>
        public string Message
        {
            get { return this._Messgae; }
            set
            {
                this._Messgae = value;
                this.OnPropertyChanged(nameof(this.Message));
            }
        }

        /// <summary>
        /// 샵 로그인 로고
        /// </summary>
        public string LoginLogoPath
        {
            get
            {
                // File.Exists returns false for a null path, so a missing ShopInfo or LogoImgUrls
                // gives null here instead of throwing.
                if (System.IO.File.Exists(this.ShopInfo?.LogoImgUrls?.LogoLoginPath))
                {
                    return this.ShopInfo.LogoImgUrls.LogoLoginPath;
                }

                return null;
            }
        }

        /// <summary>
        /// 샵 로그인 배경 색
        /// </summary>
        public string LoginBgColor
        {
            get
            {
                // An empty color string is treated like a missing one, so the binding gets null in
                // both cases.
                if (!String.IsNullOrEmpty(this.ShopInfo?.LogoImgUrls?.BgColor))
                {
                    return this.ShopInfo.LogoImgUrls.BgColor;
                }

                return null;
            }
        }

        #endregion Member Property

        #region Constructor

        /// <summary>
        /// 기본생성자
        /// </summary>
        public FirstLoginWindowVM()
        {
        }

        #endregion Constructor

        #region Memver Function

        /// <summary>
        /// 버튼 이벤트 핸들러
        /// </summary>
        /// <param name="obj">버튼 콜백</param>
        protected override void ButtonAction(string obj)
        {
            // The base call logs the command argument before it is dispatched.
            base.ButtonAction(obj);

            // The button's command parameter string picks the branch, and any other value is only
            // logged.
            if(obj == "Change")
            {
                // A null InputPassword or a null confirmation simply counts as a mismatch.
                if(this.InputPassword == null || !this.InputPassword.Equals(this.InputRePassword))
                {
                    // Mismatched entries, such as "abc" and "abd", stop here before any server
                    // call.
                    this.Message = "비밀번호 확인이 일치하지 않습니다.";
                    return;
                }

                try
                {
                    // The current password is passed as an empty string, so only the new password
                    // is sent.
                    BrideVexCore.Instance.ChangePassword(string.Empty, this.InputPassword);
                }
                catch (RestApiException ex)
                {
                    // A server-side error shows the server's own message; other exceptions fall to
                    // the generic system message below.
                    Logger.Error("비밀번호 변경 실패 Code : {0}, Message : {1}", ex.Code, ex.Message);
                    this.Message = ex.Message;
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Error("비밀번호 변경 실패 Message : {0}", ex.Message);
                    this.Message = Properties.Resources.SystemErrorMessage;
                    return;
                }
                
                // If no IPv4 address is found, this stays null and is passed to Login as null.
                string ipAddress = null;
                string hostName = System.Net.Dns.GetHostName();

                string macAddress = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()[0].GetPhysicalAddress().ToString();
                var hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                var ipAddrList = hostEntry.AddressList;
                int current = 0;

                while (current < ipAddrList.Length)
                {
                    System.Net.IPAddress address = ipAddrList[current];

                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        ipAddress = address.ToString();
                        break;
                    }

                    current++;
                }

                try
                {
                    System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                    // The encrypted password is saved before the login call, so it stays stored
                    // even when the login below fails.
                    Properties.Settings.Default.LoginPassword = StringConverter.ToEncrypt(this.InputPassword);
                    Properties.Settings.Default.Save();

                    // MQTT 로그인
                    BrideVexCore.Instance.Login(
                        BrideVexCore.Instance.ShopInfo.ShopLoginId,
                        this.InputPassword,
                        ipAddress,
                        macAddress,
                        hostName,
                        string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build),
                        Properties.Settings.Default.DefaultWord);
                }
                catch (RestApiException ex)
                {
                    Logger.Error("로그인 실패 Code : {0}, Message : {1}", ex.Code, ex.Message);
                    this.Message = ex.Message;
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Error("로그인 실패 Message : {0}", ex.Message);
                    this.Message = Properties.Resources.SystemErrorMessage;
                    return;
                }

                // The main window is requested only after both the password change and the login
                // succeed. WindowClose then raises OnWindowClosed through the close flag.
                WindowManager.RequestShowWindow(typeof(MainWindowVM));
                this.WindowClose();
            }
            else if (obj == "Close")
            {
                // "Close" shuts the window without changing the password.
                this.WindowClose();
            }
        }

        #endregion Memver Function
    }
}
