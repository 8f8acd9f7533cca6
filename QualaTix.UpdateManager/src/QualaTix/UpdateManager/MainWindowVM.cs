using System;
using System.Diagnostics;
using System.Net;
using System.ComponentModel;
using Microsoft.Deployment.WindowsInstaller;

using QualaTix.UpdateManager.Properties;

namespace QualaTix.UpdateManager
{
    public class MainWindowVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _IsShowRunningProgress;

        public bool IsShowRunningProgress
        {
            get { return _IsShowRunningProgress; }
            set
            {
                _IsShowRunningProgress = value;
                OnPropertyChanged();
            }
        }

        private int _ProgressBarValue;

        public int ProgressBarValue
        {
            get { return _ProgressBarValue; }
            set
            {
                _ProgressBarValue = value;
                OnPropertyChanged();
            }
        }

        private string _UpdateMessage;

        public string UpdateMessage
        {
            get { return _UpdateMessage; }
            set
            {
                _UpdateMessage = value;
                OnPropertyChanged();
            }
        }

        private string _updateFileName;

        public MainWindowVM(string arguments)
        {
            try
            {
                if (string.IsNullOrEmpty(arguments))
                {
                    UpdateMessage = "업데이트 Url 정보를 찾을 수 없습니다.";
                    return;
                }

                string downloadUri = arguments;
                if (Environment.OSVersion.Version.Major == 5)
                {
                    // Windows XP에서 HTTP 대신 HTTPS로 리퀘스트를 날리면 Timeout으로 실패한다.
                    // 따라서 XP 환경일때는 강제로 일반 http 연결을 사용하도록 하드코딩한다.
                    downloadUri = arguments.Replace("https://", "http://");
                }

                _updateFileName = downloadUri.Substring(downloadUri.LastIndexOf('/') + 1);
                UpdateMessage = "업데이트 패키지를 다운로드 중...";

                WebClient client = new WebClient();
                client.DownloadProgressChanged += Client_DownloadProgressChanged;
                client.DownloadFileCompleted += Client_DownloadFileCompleted;
                client.DownloadFileAsync(new Uri(downloadUri), AppDomain.CurrentDomain.BaseDirectory + _updateFileName);

                Process[] processes = Process.GetProcessesByName("QualaTix");
                for (int i = processes.Length - 1; i >= 0; i--)
                {
                    processes[i].Kill();
                    processes[i].Close();
                }
            }
            catch (Exception exc)
            {
                UpdateMessage = exc.ToString();
            }
        }

        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (ProgressBarValue != e.ProgressPercentage)
            {
                ProgressBarValue = e.ProgressPercentage;
            }
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                (sender as WebClient).DownloadProgressChanged -= Client_DownloadProgressChanged;
                (sender as WebClient).DownloadFileCompleted -= Client_DownloadFileCompleted;
                (sender as WebClient).Dispose();

                UpdateMessage = "프로그램 설치중...\r\n설치가 완료되면 프로그램이 시작됩니다.";

                string processName = "QualaTix.exe";

                IsShowRunningProgress = true;

                Installer.SetInternalUI(InstallUIOptions.Silent);
                Installer.InstallProduct(AppDomain.CurrentDomain.BaseDirectory + _updateFileName, string.Format("REINSTALLMODE=omu ACTION=INSTALL ALLUSERS=2 INSTALLFOLDER=\"{0}\" REBOOT=ReallySuppress MSIRESTARTMANAGERCONTROL=Disable", AppDomain.CurrentDomain.BaseDirectory));

                System.IO.File.Delete(AppDomain.CurrentDomain.BaseDirectory + _updateFileName);
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + processName);
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception exc)
            {
                UpdateMessage = exc.ToString();
            }
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
