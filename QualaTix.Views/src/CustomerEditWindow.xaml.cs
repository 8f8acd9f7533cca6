/*
 * Shows the customer edit dialog and, on load, starts an external on-screen keyboard program from
 * the application folder, docking its window to the dialog's right edge. One process field links
 * the handlers: load sets it, moves re-dock the keyboard window, and close kills it. If the
 * executable is absent, the field stays null and the move and close handlers do nothing.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace QualaTix.Views
{
    /// <summary>
    /// CustomerEditWindow.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class CustomerEditWindow : Window
    {
        #region 内部変数
        /// <summary>仮想キーボードプロセス</summary>
        System.Diagnostics.Process _virtualKeyboardProc;
        #endregion

        #region WindowsAPI

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CustomerEditWindow()
        {
            this.InitializeComponent();
        }
        #endregion
        #region イベント
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The path is the base directory plus the configured name, so the setting must be a
            // file name relative to that folder.
            if (!System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + Properties.Settings.Default.VirtualKeyboardName)) return;

            //機能　処理から機能　表示
            _virtualKeyboardProc = System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + Properties.Settings.Default.VirtualKeyboardName);
            // Process.Start can return null when no new process is started, so every later use
            // checks for null.
            if (_virtualKeyboardProc != null)
            {
                //プロセスIDが存在するまで待機する。
                try { _virtualKeyboardProc.WaitForInputIdle(); } catch (InvalidOperationException) { }

                // WaitForInputIdle throws if the process has no message loop or has already
                // exited; the catch lets execution continue here, and a zero handle then skips
                // placement.
                if (_virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                {
                    // Tops are aligned and x is the dialog's right edge: Left 100 and ActualWidth
                    // 800 give x 900, with fractions truncated by the casts.
                    MoveWindow(_virtualKeyboardProc.MainWindowHandle, (int)(this.Left + this.ActualWidth), (int)this.Top, Properties.Settings.Default.VirtualKeyboardWidth, Properties.Settings.Default.VirtualKeyboardHeight, true);
                }
            }
        }
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (_virtualKeyboardProc != null)
            {
                if (_virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                {
                    MoveWindow(_virtualKeyboardProc.MainWindowHandle, (int)(this.Left + this.ActualWidth), (int)this.Top, Properties.Settings.Default.VirtualKeyboardWidth, Properties.Settings.Default.VirtualKeyboardHeight, true);
                }
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            if (_virtualKeyboardProc != null && !_virtualKeyboardProc.HasExited)
            {
                // A keyboard that never exposed a main window is not killed and keeps running.
                if (_virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                {
                    _virtualKeyboardProc.Kill();
                }
            }
        }
        #endregion
    }
}
