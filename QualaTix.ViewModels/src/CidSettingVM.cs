/*
 * Backs a settings screen for caller-ID input with two sources: an external call-manager process
 * reached through a local WCF client, and a serial CID device connected through the core order
 * interwork. The constructor loads saved settings, launches or kills the call-manager process to
 * match them, and fills the serial port list. Toggling IsUseKTCallManager starts or stops the
 * process and client, and the credential setters persist encrypted values at once; the CID fields
 * are written only by the Save button. Each incoming caller number becomes a new order entry, and
 * a failed login turns the call manager off and shows a message.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Interwork.Models;
using QualaTix.KtCallManager.Transport;
using Microsoft.Win32;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;
using ThreadState = System.Diagnostics.ThreadState;

namespace QualaTix.ViewModels
{
    public class CidSettingVM : BaseViewModel
    {
        /// <summary>
        /// Holds the client created by the most recent StartKtCallManager call; it stays null until
        /// the first start, and KillKtCallManager and Dispose unhook and dispose it.
        /// </summary>
        KtCallManagerClient _ktCallManagerClient;

        bool _IsUseKTCallManager;
        public bool IsUseKTCallManager
        {
            get => _IsUseKTCallManager;
            set
            {
                _IsUseKTCallManager = value;

                OnPropertyChanged(nameof(IsUseKTCallManager));

                // The saved flag is read before it is overwritten, so the process starts only when
                // the stored value goes from false to true; setting true while the stored flag is
                // already true starts nothing.
                var before = Settings.Default.IsUseKTCallManager;
                Settings.Default.IsUseKTCallManager = IsUseKTCallManager;
                Settings.Default.Save();

                if (IsUseKTCallManager)
                {
                    // Clears any login error left by an earlier failed attempt before a new start.
                    KTCallManagerMessage = string.Empty;

                    if (!before)
                        StartKtCallManager();
                }
                else
                {
                    // Runs on every assignment of false, even when the manager is already off, so
                    // the process search and kill repeat each time.
                    KillKtCallManager();
                }
            }
        }

        bool _IsUseCid;
        public bool IsUseCid
        {
            get => _IsUseCid;
            set
            {
                _IsUseCid = value;

                OnPropertyChanged(nameof(IsUseCid));
            }
        }

        CidEquipmentType _CidType;
        public CidEquipmentType CidType
        {
            get => _CidType;
            set
            {
                _CidType = value;

                OnPropertyChanged(nameof(CidType));
            }
        }

        string _KTUserID;
        public string KTUserID
        {
            get => _KTUserID;
            set
            {
                _KTUserID = value;

                OnPropertyChanged(nameof(KTUserID));

                // Persists the encrypted form on every assignment, including the constructor's
                // load, which decrypts the stored value and then saves it encrypted again.
                Settings.Default.KTUserID = value.ToEncrypt();
                Settings.Default.Save();
            }
        }

        string _KTUserPassword;
        public string KTUserPassword
        {
            get => _KTUserPassword;
            set
            {
                _KTUserPassword = value;

                OnPropertyChanged(nameof(KTUserPassword));

                Settings.Default.KTUserPassword = value.ToEncrypt();
                Settings.Default.Save();
            }
        }
        string _KTCallManagerMessage;
        public string KTCallManagerMessage
        {
            get => _KTCallManagerMessage;
            set
            {
                _KTCallManagerMessage = value;

                OnPropertyChanged(nameof(KTCallManagerMessage));
            }
        }

        string _CidPort;
        public string CidPort
        {
            get => _CidPort;
            set
            {
                _CidPort = value;

                OnPropertyChanged(nameof(CidPort));
            }
        }

        ObservableCollection<string> _PortList;
        public ObservableCollection<string> PortList
        {
            get => _PortList;
            set
            {
                _PortList = value;

                OnPropertyChanged(nameof(PortList));
            }
        }

        #region Constructor

        public CidSettingVM()
        {
            // ID / Password
            KTUserID = Settings.Default.KTUserID.ToDecrypt();
            // ID and password must be loaded before IsUseKTCallManager, because StartKtCallManager
            // passes both in the launch arguments.
            KTUserPassword = Settings.Default.KTUserPassword.ToDecrypt();
            IsUseKTCallManager = Settings.Default.IsUseKTCallManager;
            // With the setting true, the setter sees before as true and starts nothing, so this
            // explicit call is the only start; with it false, the setter has already called
            // KillKtCallManager once and this call repeats it.
            if (IsUseKTCallManager)
            {
                StartKtCallManager();
            }
            else
            {
                KillKtCallManager();
            }

            IsUseCid = Settings.Default.IsUseCIDEquipment;
            CidPort = Settings.Default.CIDEquipmentPort;
            CidType = Settings.Default.CIDEquipmentTarget;

            PortList = new ObservableCollection<string>();
            // Only names containing "COM" are kept, each inserted at the front, so the order is
            // reversed; for COM1 then COM3 the list becomes placeholder, COM3, COM1.
            var portNames = System.IO.Ports.SerialPort.GetPortNames();
            for (int i = 0; i < portNames.Length; i++)
            {
                var name = portNames[i];
                if (name.ToUpper().Contains("COM"))
                    PortList.Insert(0, name);
            }

            // The placeholder entry always sits first; Save stores it as an empty port.
            PortList.Insert(0, "사용 안 함");
        }
        #endregion

        /// <summary>
        /// Clears any running copies of the call-manager executable, relaunches it with the
        /// credentials and service settings, then builds a WCF client that connects to it and
        /// routes its events to this view model.
        /// </summary>
        private void StartKtCallManager()
        {
            // GetProcessesByName takes the process name without the extension, so ".exe" is
            // stripped from the configured file name.
            var killName = Settings.Default.CalrevioCallManagerName.Replace(".exe", "");
            // 프로세스 중지 시키기
            var callManagerProcesses = Process.GetProcessesByName(killName);
            for (int i = 0; i < callManagerProcesses.Length; i++)
            {
                var p = callManagerProcesses[i];

                try
                {
                    p.Kill();
                }
                catch (Exception ex)
                {
                    Logger.Warning(ex.ToString());
                }

                // Pauses 300 ms after each kill attempt, so three running copies delay the
                // relaunch by about 0.9 seconds on the calling thread.
                Thread.Sleep(300);
            }

            // The launch runs on a thread-pool task, so this method moves on to the client setup
            // without waiting for the process to start.
            Task.Factory.StartNew(() =>
            {
                // The arguments are the user ID, password, service port, service name and a name
                // from ShopInfo, joined by ";:;"; the port and service name must match the values
                // given to the client below.
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + Settings.Default.CalrevioCallManagerName, $"{KTUserID};:;{KTUserPassword};:;{Settings.Default.KtCallManagerServicePort};:;{Settings.Default.KtCallManagerServiceName};:;{ShopInfo.LogoImgUrls.PlanetName}");
            });

            try
            {
                _ktCallManagerClient = new KtCallManagerClient();
                _ktCallManagerClient.WcfClientName = Settings.Default.KtCallManagerServiceName;
                // The client always connects over loopback, to the process launched above on this
                // machine.
                _ktCallManagerClient.WcfClientAddress = "127.0.0.1";
                _ktCallManagerClient.WcfClientPort = Settings.Default.KtCallManagerServicePort;
                _ktCallManagerClient.KtCallManagerCidEvent += _ktCallManagerClient_KtCallManagerCid;
                _ktCallManagerClient.ErrorLogEvent += _ktCallManagerClient_ErrorLogEvent;
                _ktCallManagerClient.InfoLogEvent += _ktCallManagerClient_InfoLogEvent;
                _ktCallManagerClient.DebugLogEvent += _ktCallManagerClient_DebugLogEvent;
                _ktCallManagerClient.LoginResultEvent += _ktCallManagerClient_LoginResultEvent;

                // Initialize runs before WcfClientAlive; an error in setup or either call is
                // logged and leaves the handlers already attached in place.
                _ktCallManagerClient.Initialize();
                _ktCallManagerClient.Wcf.WcfClientAlive();
            }
            catch (Exception ex)
            {
                Logger.Error("[KT통화매니저] 실행오류! : {0}", ex);
            }
        }

        /// <summary>
        /// Detaches and disposes the current client, then kills every process whose name matches
        /// the configured executable.
        /// </summary>
        private void KillKtCallManager()
        {
            // Handlers are removed before disposal so the old client can no longer call into this
            // view model.
            if (_ktCallManagerClient != null)
            {
                _ktCallManagerClient.KtCallManagerCidEvent -= _ktCallManagerClient_KtCallManagerCid;
                _ktCallManagerClient.ErrorLogEvent -= _ktCallManagerClient_ErrorLogEvent;
                _ktCallManagerClient.InfoLogEvent -= _ktCallManagerClient_InfoLogEvent;
                _ktCallManagerClient.DebugLogEvent -= _ktCallManagerClient_DebugLogEvent;
                _ktCallManagerClient.LoginResultEvent -= _ktCallManagerClient_LoginResultEvent;
                _ktCallManagerClient.Dispose();
            }

            // 프로세스 중지 시키기
            var killName = Settings.Default.CalrevioCallManagerName.Replace(".exe", "");
            Process[] callManagerProcesses = Process.GetProcessesByName(killName);
            for (int i = 0; i < callManagerProcesses.Length; i++)
            {
                var p = callManagerProcesses[i];

                try
                {
                    // Any failure to kill a process, for example one that has already exited, is
                    // ignored so the loop goes on to the rest.
                    p.Kill();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Handles commands by name; unknown names fall through with no effect after the base
        /// handling.
        /// </summary>
        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            switch (obj)
            {
                case "Close":
                    // 자기자신 VM인 창을 닫기
                    foreach (Window window in Application.Current.Windows)
                    {
                        // Closes only the first window whose DataContext is this view model, then
                        // returns at once.
                        if (window.DataContext == this)
                        {
                            window.Close();
                            return;
                        }
                    }

                    break;
                case "Save":
                    Settings.Default.IsUseKTCallManager = IsUseKTCallManager;
                    Settings.Default.IsUseCIDEquipment = IsUseCid;
                    Settings.Default.CIDEquipmentTarget = CidType;
                    Settings.Default.KTUserID = KTUserID.ToEncrypt(); Settings.Default.KTUserPassword = KTUserPassword.ToEncrypt();
                    // The placeholder entry is saved as an empty string, while any real port name
                    // is stored as is.
                    Settings.Default.CIDEquipmentPort = CidPort == "사용 안 함" ? "" : CidPort;
                    if (IsUseCid)
                    {
                        try
                        {
                            // The existing CID connection is dropped before connecting again, so a
                            // changed port or device type takes effect; a failure is logged and
                            // reported in a message box.
                            BrideVexCore.Instance.OrderInterwork.DisconnectCid();
                            BrideVexCore.Instance.OrderInterwork.ConnectCid(CidPort, CidType);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("CID 연결에 실패하였습니다. : {0}", ex.ToString());
                            RequestMainWindowVM.RequestShowMessageBox(this, "CID 연결에 실패하였습니다.");
                        }
                    }
                    else
                    {
                        BrideVexCore.Instance.OrderInterwork.DisconnectCid();
                    }

                    // The settings are saved and the completion toast shown after the connection
                    // attempt, whether or not it succeeded.
                    Settings.Default.Save();

                    RequestMainWindowVM.RequestShowToastPopup(this, ToastPopupType.Complete, "CID 설정이 저장되었습니다.");
                    break;
                case "OpenCallManager":
                    try
                    {
                        // Any exception from showing the call-manager window is logged rather than
                        // passed on.
                        _ktCallManagerClient.Wcf.Show();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("KT통화매니저 표시 오류 : {0}", ex);
                    }

                    break;
                case "KTCallManagerReInstall":
                    try
                    {
                        // 원천 통화매니저 중지
                        if (IsUseKTCallManager)
                        {
                            // Going through the property runs its setter, which saves the flag as
                            // false and kills the process and client; the manager stays off after
                            // the reinstall until it is turned on again.
                            IsUseKTCallManager = false;

                            // 안정성을 위해 1초 딜레이
                            Thread.Sleep(1000);
                        }

                        // 이후 재설치
                        var hasKTCallManager = false;
                        // Scans the top-level class names in HKEY_CLASSES_ROOT for one containing
                        // "KTPCBIZ", ignoring case, to decide whether an unregister step is needed
                        // first.
                        var subKeys = Registry.ClassesRoot.GetSubKeyNames();
                        for (int i = 0; i < subKeys.Length; i++)
                        {
                            if (subKeys[i].ToUpper().Contains("KTPCBIZ"))
                            {
                                hasKTCallManager = true;
                                break;
                            }
                        }

                        if (hasKTCallManager)
                        {
                            using (var proc = new Process())
                            {
                                proc.StartInfo.FileName = "regsvr32.exe";
                                proc.StartInfo.Arguments = "/u KTOpenAPI.dll";
                                proc.StartInfo.UseShellExecute = true;
                                // The "runas" verb asks for elevation and works only with
                                // UseShellExecute set to true; declining the prompt throws, and
                                // the catch below logs it.
                                proc.StartInfo.Verb = "runas";

                                proc.Start();
                                // Waiting for the unregister to finish keeps it from overlapping
                                // the register step that follows.
                                proc.WaitForExit();
                                proc.Close();
                            }
                        }

                        // Registration runs whether or not the unregister step ran.
                        using (var proc = new Process())
                        {
                            proc.StartInfo.FileName = "regsvr32.exe";
                            proc.StartInfo.Arguments = "KTOpenAPI.dll";
                            proc.StartInfo.UseShellExecute = true;
                            proc.StartInfo.Verb = "runas";

                            proc.Start();
                            proc.WaitForExit();
                            proc.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("KT통화매니저 재설치 오류 : {0}", ex);
                    }

                    break;
            }
        }

        /// <summary>
        /// Turns each caller number from the client into a new OrderInfo that carries only the
        /// destination phone number.
        /// </summary>
        private void _ktCallManagerClient_KtCallManagerCid(object sender, string callNumber)
        {
            var orderInfo = new OrderInfo();
            orderInfo.OrderDestinationTelNo = callNumber; // CID
            // Dispatcher.Invoke runs the list change and the view switch on the UI thread and
            // blocks the client's calling thread until they finish.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // 주문 접수 CID 리스트에 추가
                BrideVexCore.Instance.OrderReceiveList.Add(orderInfo);

                // 주문접수 메인 화면으로 전환
                RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveMainVM));
            });
        }

        private void _ktCallManagerClient_ErrorLogEvent(object sender, string message)
        {
            Logger.Debug("[KT통화매니저] {0}", message);
        }

        private void _ktCallManagerClient_InfoLogEvent(object sender, string message)
        {
            Logger.Info("[KT통화매니저] {0}", message);
        }

        private void _ktCallManagerClient_DebugLogEvent(object sender, string message)
        {
            Logger.Debug("[KT통화매니저] {0}", message);
        }

        /// <summary>
        /// A result of 200 only clears the message; any other code turns the call manager off and
        /// shows a matching message.
        /// </summary>
        private void _ktCallManagerClient_LoginResultEvent(object sender, int result)
        {
            if (result == 200)
            {
                KTCallManagerMessage = string.Empty;
                return;
            }

            // Setting the property to false saves that state and kills the process; the message is
            // assigned afterwards, and the false path of the setter does not clear it.
            IsUseKTCallManager = false;

            var message = string.Empty;

            // KT통화매니저 Code 기반으로
            switch (result)
            {
                case 301:
                    message = "다른 위치에서 로그인";
                    break;
                case 401:
                    message = "미등록 아이디로 로그인";
                    break;
                case 402:
                    message = "비밀번호 오류 횟수 초과(5회 제한)";
                    break;
                case 403:
                    message = "임시비밀번호 로그인, 비밀번호 변경 창 표시";
                    break;
                case 404:
                    message = "임시비밀번호 설정";
                    break;
                case 405:
                    message = "비밀번호 오류";
                    break;
                case 407:
                    message = "접속 IP 오류";
                    break;
                case 408:
                    message = "미등록 PC";
                    break;
                case 409:
                    message = "비밀번호 유효성 오류, 비밀번호 변경 창 표시";
                    break;
                case 410:
                    message = "비밀번호 기간만료(비밀번호 변경창 표시)";
                    break;
                case 411:
                    message = "비밀번호 기간만료(비밀번호 변경창 표시하지 않음, PasswdChange 함수로 변경 필요)";
                    break;
                case 413:
                    message = "임시비밀번호 로그인후 비밀번호 변경";
                    break;
                case 419:
                    message = "비밀번호 유효성 오류로 인해 비밀번호 변경";
                    break;
                case 420:
                    message = "비밀번호 기간만료(사용자가 신규 비밀번호 변경)";
                    break;
                case 500:
                    message = "기타(HTTPS/HTTP 요청 실패)";
                    break;
                case 1000:
                    message = "이미 로그인 중";
                    break;
                case 1001:
                    message = "서버 타입 에러";
                    break;
                case 1502:
                    message = "협정 만료일이 지났음";
                    break;
                case 1503:
                    message = "인증키 유효기간이 지났음";
                    break;
                case 1504:
                    message = "인증키 비활성";
                    break;
                case 1505:
                    message = "인증키 타입이 틀림";
                    break;
                case 1506:
                    message = "개발 서버이나 상용 인증키, 상용 Flag일 경우";
                    break;
                case 1507:
                    message = "상용 서버이나 개발 인증키, 개발 Flag일 경우";
                    break;
                case 1600:
                    message = "네트웍오류";
                    break;
                case 1700:
                    message = "API 환경 정보 얻지 못함(실행되는 경로)";
                    break;
                case 1701:
                    message = "KTA_API.dat/KTD_API.dat 등의 data 파일 초기화 에러";
                    break;
                case 1702:
                    message = "PC 메모리 부족(API 생성 에러)";
                    break;
                default:
                    // Any code without its own case gets a generic text with the number inserted;
                    // a result of 999, for example, shows "[999]" in the message.
                    message = string.Format("로그인 실패! [{0}]", result);
                    break;
            }

            KTCallManagerMessage = message;
        }

        /// <summary>
        /// Runs the base cleanup first, then detaches and disposes the client, then kills every
        /// process matching the configured executable name.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (_ktCallManagerClient != null)
            {
                _ktCallManagerClient.KtCallManagerCidEvent -= _ktCallManagerClient_KtCallManagerCid;
                _ktCallManagerClient.DebugLogEvent -= _ktCallManagerClient_DebugLogEvent;
                _ktCallManagerClient.InfoLogEvent -= _ktCallManagerClient_InfoLogEvent;
                _ktCallManagerClient.ErrorLogEvent -= _ktCallManagerClient_ErrorLogEvent;
                _ktCallManagerClient.Dispose();
            }

            // 프로세스 중지 시키기
            var killName = Settings.Default.CalrevioCallManagerName.Replace(".exe", "");
            Process[] callManagerProcesses = Process.GetProcessesByName(killName);
            for (int i = 0; i < callManagerProcesses.Length; i++)
            {
                callManagerProcesses[i].Kill();
            }
        }
    }
}
