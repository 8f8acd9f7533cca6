/*
 * Code-behind for the login window. The constructor shows the assembly version. On load, it first
 * checks that the settings file can be saved, and resets it if it is corrupt. It then runs a
 * one-time Settings.Upgrade guarded by the IsUpgrade flag. Its remaining handlers pass the Closed
 * event to the view model, drag the window and select field text on focus.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Diagnostics;
using QualaTix.Common;
using QualaTix.ViewModels;
using QualaTix.Views.Properties;
using System.Configuration;

namespace QualaTix.Views
{
    /// <summary>
    /// LoginWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
            //ver
            var assembly = Assembly.GetExecutingAssembly().GetName();
            Version vers = assembly.Version;

            txtCurrentVersion.Text = string.Format("Ver {0}.{1}.{2}", vers.Major, vers.Minor, vers.Build);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // 설정 파일 오류 테스트
                Settings.Default.IsUpgrade = Settings.Default.IsUpgrade;
                // Reassigning a setting to its own value and saving makes the configuration system
                // load and write the user settings file, so a corrupt file throws here instead of
                // later.
                Settings.Default.Save();
            }
            catch (ConfigurationErrorsException ex)
            {
                // 설정 깨졌을 때 기본값으로 초기화
                string configPath = ((ConfigurationErrorsException)((ConfigurationException[])ex.Errors)[0].InnerException).Filename;

                Logger.Error("프로그램 설정 파일이 손상되었습니다. : {0}", ex);
                // If the file is already gone, saving again writes a fresh one. Otherwise the
                // content is logged and the file deleted, and the executable is relaunched so the
                // new process starts from default settings.
                if (!File.Exists(configPath))
                {
                    Logger.Error("프로그램 설정 파일 {0}을 찾을 수 없습니다.", configPath);
                    Settings.Default.IsUpgrade = Settings.Default.IsUpgrade;
                    Settings.Default.Save();
                }
                else
                {
                    Logger.Info("프로그램 설정 파일 {0}, 내용:\r\n{1}", configPath, File.ReadAllText(configPath));
                    // 설정 파일 삭제
                    File.Delete(configPath);
                    Logger.Info("프로그램 설정 파일 삭제!");

                    // 재기동
                    Process.Start(Assembly.GetExecutingAssembly().Location);
                    Application.Current.Shutdown();
                }
            }

            // IsUpgrade is false in fresh settings, so Upgrade runs once and the flag is saved as
            // true to skip it on later starts.
            if (!Settings.Default.IsUpgrade)
            {
                Settings.Default.Upgrade();
                Settings.Default.IsUpgrade = true;
                Settings.Default.Save();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // No behaviour library is served, so the window hands its Closed event to the view model here.
            (DataContext as LoginWindowVM)?.ClosedCommand.Execute(null);
        }

        private void WindowMove_MouseMove(object sender, MouseEventArgs e)
        {
            //DragAndDrop
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // SelectAll is queued on the dispatcher so it runs after the current focus handling
            // completes, not inside it.
            textBox.Dispatcher.BeginInvoke((Action)delegate ()
            {
                textBox.SelectAll();
            }, null);
        }


        private void PasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = (PasswordBox)sender;
            // Same deferred selection as the TextBox handler, for the password field.
            passwordBox.Dispatcher.BeginInvoke((Action)delegate ()
            {
                passwordBox.SelectAll();
            }, null);
        }
    }
}
