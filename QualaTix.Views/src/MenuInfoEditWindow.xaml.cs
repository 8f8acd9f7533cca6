/*
 * Shows the menu item edit dialog and, on load, runs an on-screen keyboard program found in the
 * application directory beside it. A single process field is set on load, read when the dialog
 * moves to keep the keyboard window against its right edge, and used on close to end the process.
 * If the program file does not exist, nothing is started and the other handlers do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// MenuInfoEditWindow.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class MenuInfoEditWindow : Window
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
        public MenuInfoEditWindow()
        {
            this.InitializeComponent();
        }
        #endregion
        #region イベント
        private void Close_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The keyboard file is located by joining the base directory with the configured name.
            if (!System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + Properties.Settings.Default.VirtualKeyboardName)) return;

            //機能　処理から機能　表示
            _virtualKeyboardProc = System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + Properties.Settings.Default.VirtualKeyboardName);
            // Process.Start may return null when no new process starts, and the handle is only
            // used if it is not null.
            if (_virtualKeyboardProc != null)
            {
                //プロセスIDが存在するまで待機する。
                try { _virtualKeyboardProc.WaitForInputIdle(); } catch (InvalidOperationException) { }

                // The wait's exception is swallowed, so a process without a main window reaches
                // this check and is simply left unplaced.
                if (_virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                {
                    // Left 200 with ActualWidth 700 puts the keyboard at x 900, level with the
                    // dialog's Top.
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
                    // Moving the dialog re-applies the same docking, so the keyboard stays against
                    // its right edge.
                    MoveWindow(_virtualKeyboardProc.MainWindowHandle, (int)(this.Left + this.ActualWidth), (int)this.Top, Properties.Settings.Default.VirtualKeyboardWidth, Properties.Settings.Default.VirtualKeyboardHeight, true);
                }
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            if (_virtualKeyboardProc != null)
            {
                // Both conditions are needed: an exited process is skipped, and so is one with no
                // main window.
                if (!_virtualKeyboardProc.HasExited && _virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                {
                    _virtualKeyboardProc.Kill();
                }
            }
        }
        #endregion
    }
}
