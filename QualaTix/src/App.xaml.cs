using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels;
using QualaTix.Views;
using WinForm = System.Windows.Forms;

namespace QualaTix
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        #region Private Member Variables (private 맴버 변수 목록)

        /// <summary>
        /// Kept in a field so the named mutex stays open for the life of the process.
        /// </summary>
        private Mutex _mutex;

        #endregion

        #region Constructors (생성자 목록)

        public App()
        {
            if (AppDomain.CurrentDomain.FriendlyName.ToUpper().Contains("DEBUG"))
                NativeMethods.AllocConsole();

            // Subscribed in the constructor so exceptions raised during startup also reach the
            // handler.
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
        }

        #endregion

        #region Public Methods (Public 함수 목록)

        protected override void OnStartup(StartupEventArgs e)
        {
            var appName = "QualaTix";

            try
            {
                // Owning the named mutex marks this process as the running copy. createdNew is
                // false when another process already holds the name.
                _mutex = new Mutex(true, appName, out bool createdNew);
                if (!createdNew)
                {
                    if (MessageBox.Show("프로그램이 이미 실행중 입니다.\r\n실행중인 프로그램을 종료하고 다시 실행하시겠습니까?", "실행 알림", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        Process processReference = null;
                        // Of the processes with this executable name, the one with the most
                        // processor time is killed.
                        foreach (var process in Process.GetProcessesByName(AppDomain.CurrentDomain.FriendlyName.Replace(".exe", string.Empty)))
                        {
                            if (processReference == null)
                                processReference = process;
                            else
                                processReference = (processReference.TotalProcessorTime < process.TotalProcessorTime) ? process : processReference;
                        }

                        if (processReference != null)
                            processReference.Kill();

                        // Kill does not wait for the process to end, so startup pauses before
                        // going on.
                        Thread.Sleep(3000);
                    }
                    else
                    {
                        Application.Current.Shutdown();
                        return;
                    }
                }
                else
                {
                    base.OnStartup(e);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{ex.Message}\r\n{ex.StackTrace}\r\n", "실행 오류");
                Current.Shutdown();
                return;
            }

            var version = Assembly.GetExecutingAssembly().GetName().Version;

            Logger.Info(@"######################################## 프로그램 시작! v{0} ########################################", $"{version.Major}.{version.Minor}.{version.Build}");

            DriveInfo driveInfo = null;
            foreach (var item in DriveInfo.GetDrives())
            {
                if (item.Name == "C:\\")
                {
                    driveInfo = item;
                    break;
                }
            }
            // The divisions are done on long before conversion, so sizes are whole gigabytes:
            // 500,107,862,016 bytes gives 465, not 465.76. Both values are 0 when no C:\ drive is
            // found.
            double driveSizeG = (driveInfo != null) ? driveInfo.TotalSize / 1024 / 1024 / 1024 : 0;
            double driveFreeSizeG = (driveInfo != null) ? driveInfo.TotalFreeSpace / 1024 / 1024 / 1024 : 0;

            try
            {
                var memory = 0d;
                var memoryM = 0d;
                var ms = new NativeMethods.MEMORYSTATUSEX();
                if (NativeMethods.GlobalMemoryStatusEx(ms))
                {
                    memory = ms.ullTotalPhys / (double)(1024 * 1024 * 1024);
                    memoryM = ms.ullTotalPhys / (double)(1024 * 1024);
                }

                // The MB figure is used only when the GB figure is 0, which happens when
                // GlobalMemoryStatusEx fails.
                Logger.Info("Windows 버전 : {0}, 메모리 : {1:0.0}{2}, 화면사이즈 : {3}*{4}, 사용가능 C드라이브 : {5}GB/{6}GB",
                    BrideVexCore.Instance.GetWindowsVersion(),
                    memory > 0 ? memory : memoryM,
                    memory > 0 ? "GB" : "MB",
                    WinForm.Screen.PrimaryScreen.Bounds.Width,
                    WinForm.Screen.PrimaryScreen.Bounds.Height,
                    driveFreeSizeG,
                    driveSizeG);
            }
            catch
            {
                Logger.Info("Windows 버전 : {0}, 메모리 : 측정불가, 화면사이즈 : {1}*{2}, 사용가능 C드라이브 : {3}GB/{4}GB",
                    BrideVexCore.Instance.GetWindowsVersion(),
                    WinForm.Screen.PrimaryScreen.Bounds.Width,
                    WinForm.Screen.PrimaryScreen.Bounds.Height,
                    driveFreeSizeG,
                    driveSizeG);
            }

            try
            {
                // Reading and saving a setting forces the user config to load and be written. This
                // raises ConfigurationErrorsException when the file is damaged.
                QualaTix.Properties.Settings.Default.Temp = QualaTix.Properties.Settings.Default.Temp;
                QualaTix.Properties.Settings.Default.Save();
            }
            catch (ConfigurationErrorsException ex)
            {
                // The damaged file's path comes from the first error's inner exception. An error
                // list of any other shape makes this cast or index throw.
                string filepath = ((ConfigurationErrorsException)((ConfigurationException[])ex.Errors)[0].InnerException).Filename;

                Logger.Error(@"프로그램 설정 파일이 손상되었습니다. : {0}", ex);

                if (File.Exists(filepath))
                {
                    // The damaged contents are logged before deletion, since they are lost
                    // afterwards.
                    Logger.Info("프로그램 설정 파일 {0}, 내용:\r\n{1}", filepath, File.ReadAllText(filepath));
                    File.Delete(filepath);
                    Logger.Info("프로그램 설정 파일 삭제!");

                    // The mutex is closed first, so the new copy does not find this one running.
                    _mutex.Dispose();
                    Process.Start(Assembly.GetExecutingAssembly().Location);
                    Application.Current.Shutdown();
                    return;
                }
                else
                {
                    Logger.Error(@"프로그램 설정 파일 {0}을 찾을 수 없습니다.", filepath);
                }

                // Saving again writes a fresh config file with default values.
                QualaTix.Properties.Settings.Default.Temp = QualaTix.Properties.Settings.Default.Temp;
                QualaTix.Properties.Settings.Default.Save();
            }

            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                // The user config file sits in a folder for each version. Going up two levels
                // reaches the folder that holds those version folders.
                DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(Path.GetDirectoryName(configFile.FilePath)));
                Version dirNameVersion = new Version();

                if (dirInfo.Exists)
                {
                    DirectoryInfo[] subDirs = dirInfo.GetDirectories();
                    List<DirectoryInfo> deleteTargetSubDirs = new List<DirectoryInfo>();
                    for (int i = 0; i < subDirs.Length; i++)
                    {
                        var subDirInfo = subDirs[i];
                        var subDirNames = subDirInfo.Name.Split('.');
                        // Names with fewer than four dot-separated parts are skipped, and with
                        // more parts only the first four count. A non-numeric part throws and ends
                        // the cleanup in the catch below.
                        if (subDirNames.Length < 4)
                        {
                            continue;
                        }

                        dirNameVersion = new Version(Convert.ToInt32(subDirNames[0]), Convert.ToInt32(subDirNames[1]), Convert.ToInt32(subDirNames[2]), Convert.ToInt32(subDirNames[3]));

                        if (version.CompareTo(dirNameVersion) < 0)
                        {
                            deleteTargetSubDirs.Add(subDirInfo);
                        }
                    }

                    // Deleting only after the scan means a name that fails to parse stops the
                    // cleanup before anything is removed.
                    foreach (var subDir in deleteTargetSubDirs)
                    {
                        subDir.Delete(true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("상위 버전의 설정값을 삭제하는데에 오류가 발생하였습니다. : {0}", ex);
            }

            // Subscribed before the login window opens so that window requests made from it are
            // handled.
            WindowManager.OnShowWindowEvent += WindowManager_RequestShowWindow;
            WindowManager.OnShowWindowWithParameterEvent += WindowManager_OnShowWindowWithParameterEvent;

            var loginView = new LoginWindow() { DataContext = new LoginWindowVM() };
            // Blocks until the login window closes, so OnStartup returns only then.
            loginView.ShowDialog();
        }

        #endregion

        #region Private Methods (private 함수 목록)

        private void WindowManager_RequestShowWindow(Type WindowViewModelType, Type ownerWindowViewModelType, bool isDialog)
        {
            // The view type name is the view model name with "VM" removed, e.g. NoticeWindowVM
            // becomes NoticeWindow. It is matched on class name alone in QualaTix.Views.dll. No
            // match opens nothing, and two matches make Single throw.
            var windowTypeName = WindowViewModelType.Name.Replace("VM", string.Empty);
            var windowTypes = from item in typeof(LoginWindow).Assembly.GetTypes() where item.IsClass && (item.Name == windowTypeName) select item;
            if (windowTypes.Count() == 0)
                return;

            var outsideView = (Window)Activator.CreateInstance(windowTypes.Single());
            outsideView.DataContext = Activator.CreateInstance(WindowViewModelType);

            if (isDialog)
            {
                if (ownerWindowViewModelType != null)
                {
                    // The owner is the first open window whose DataContext has exactly the given
                    // type. With no match, the window has no owner.
                    foreach (Window window in Current.Windows)
                    {
                        if (window.DataContext == null)
                            continue;
                        else if (window.DataContext.GetType() == ownerWindowViewModelType)
                        {
                            outsideView.Owner = window;

                            // A widget window keeps its own startup location instead of centering
                            // on the owner.
                            if (outsideView.DataContext.GetType() != typeof(WidgetWindowVM))
                            {
                                outsideView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            }

                            break;
                        }
                    }
                }

                outsideView.ShowDialog();

                return;
            }

            if (ownerWindowViewModelType == null)
            {
                outsideView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                foreach (Window window in Current.Windows)
                {
                    if (window.DataContext == null)
                        continue;
                    else if (window.DataContext.GetType() == ownerWindowViewModelType)
                    {
                        // A widget owned by the minimized main window would be hidden with it, so
                        // it keeps no owner and its own startup location.
                        if (outsideView.DataContext.GetType() != typeof(WidgetWindowVM))
                        {
                            outsideView.Owner = window;
                            outsideView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        }

                        break;
                    }
                }
            }

            outsideView.Show();
        }

        private void WindowManager_OnShowWindowWithParameterEvent(Type WindowViewModelType, object parameter)
        {
            var windowTypeName = WindowViewModelType.Name.Replace("VM", string.Empty);
            // A view type that is not found throws here from Single.
            var outsideView = (Window)Activator.CreateInstance((from item in typeof(LoginWindow).Assembly.GetTypes() where item.IsClass && (item.Name == windowTypeName) select item).Single());
            Window ownerWindow = null;
            foreach (Window window in Current.Windows)
            {
                // Only a MainWindow can own these windows. Without one, they center on the screen.
                if (window.GetType() == typeof(MainWindow))
                {
                    ownerWindow = window;
                    break;
                }
            }

            foreach (Window window in Current.Windows)
            {
                // Any open notice window takes the notice and the method returns, so a second
                // notice window never opens while one is shown.
                if (window.GetType() == typeof(QualaTix.Views.NoticeWindow))
                {
                    var notice = parameter as Notice;
                    var noticeWindowVM = window.DataContext as NoticeWindowVM;
                    Notice currentDisplayNotice = null;
                    if (noticeWindowVM != null && notice != null)
                    {
                        if (noticeWindowVM.SelectedNotice != null)
                            noticeWindowVM.SelectedNotice.IsChecked = true;
                        // A notice already in the list with the same NoticeSeq is updated in place
                        // rather than added twice.
                        currentDisplayNotice = noticeWindowVM.NotReadNoticeList.FirstOrDefault(x => x.NoticeSeq == notice.NoticeSeq);
                    }

                    if (currentDisplayNotice != null)
                    {
                        currentDisplayNotice.ChangeEditedNotice(notice);
                    }
                    else
                    {
                        int index = 0;
                        // Keeps the list in descending NoticeSeq order. The notice goes before the
                        // first entry with a smaller NoticeSeq, so 9, 7, 4 plus 5 becomes 9, 7, 5,
                        // 4. When every entry is larger, the loop inserts nothing.
                        while (index < noticeWindowVM.NotReadNoticeList.Count)
                        {
                            if (noticeWindowVM.NotReadNoticeList[index].NoticeSeq >= notice.NoticeSeq)
                            {
                                index++;
                                continue;
                            }

                            noticeWindowVM.NotReadNoticeList.Insert(index, notice);
                            break;
                        }

                        // Handles what the loop leaves, including an empty list, by appending at
                        // the end.
                        if (noticeWindowVM.NotReadNoticeList.FirstOrDefault(x => x.NoticeSeq == notice.NoticeSeq) == null)
                        {
                            noticeWindowVM.NotReadNoticeList.Insert(noticeWindowVM.NotReadNoticeList.Count, notice);
                        }
                    }

                    // Switching Topmost on and off brings the window to the front without leaving
                    // it pinned above others.
                    window.Topmost = true;
                    window.Topmost = false;
                    return;
                }
                else if (window.GetType() == typeof(QualaTix.Views.OrderModifyNotifyWindow))
                {
                    var orderInfo = parameter as OrderInfo;
                    var windowVM = window.DataContext as OrderWindowBaseViewModel;
                    if (windowVM != null)
                    {
                        // If a window is already open for the same OrderIdx, it gets the new order
                        // info and no new window opens. A different OrderIdx lets the scan go on.
                        if (windowVM.NotifyOrderInfo != null && windowVM.NotifyOrderInfo.OrderIdx == orderInfo.OrderIdx)
                        {
                            windowVM.NotifyOrderInfo = orderInfo;
                            return;
                        }
                    }
                }
                else if (window.GetType() == typeof(OrderPaymentCancelNotifyWindow))
                {
                    var orderInfo = parameter as OrderInfo;
                    var windowVM = window.DataContext as OrderWindowBaseViewModel;
                    if (windowVM != null)
                    {
                        if (windowVM.NotifyOrderInfo != null && windowVM.NotifyOrderInfo.OrderIdx == orderInfo.OrderIdx)
                        {
                            windowVM.NotifyOrderInfo = orderInfo;
                            return;
                        }
                    }
                }
            }

            if (WindowViewModelType == typeof(OrderPaymentCancelNotifyWindowVM))
            {
                var orderInfo = parameter as OrderInfo;
                // A payment cancel notice with nothing unpaid opens no window. A null order info
                // still opens one.
                if (orderInfo != null && orderInfo.UnpaidOrderFoodCost == 0)
                    return;
            }

            outsideView.DataContext = Activator.CreateInstance(WindowViewModelType);

            if (ownerWindow != null)
            {
                outsideView.Owner = ownerWindow;
                outsideView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                outsideView.Owner = null;
                outsideView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            outsideView.Show();
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Error("OnDispatcherUnhandledException : \r\n{0}", e.Exception.ToString());
            // Marking the exception as handled keeps the application running; the error is only
            // logged.
            e.Handled = true;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            Logger.Info(@"############################################ 프로그램 종료 #############################################");
            Dispatcher.UnhandledException -= OnDispatcherUnhandledException;
            WindowManager.OnShowWindowEvent -= WindowManager_RequestShowWindow;
            WindowManager.OnShowWindowWithParameterEvent -= WindowManager_OnShowWindowWithParameterEvent;
            BrideVexCore.Instance.MqttClient?.Dispose();
        }

        #endregion
    }
}
