/*
 * Shows the menu category edit dialog and, on load, launches a configured on-screen keyboard
 * executable next to it. The process is kept in one field shared by three handlers: loading starts
 * it and places its window, moving the dialog re-places it, and closing kills it. If the file is
 * missing, the field stays null and the move and close handlers skip all work.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace QualaTix.Views
{
    /// <summary>
    /// MenuCategoryEditWindow.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class MenuCategoryEditWindow : Window
    {
        #region 内部変数
        /// <summary>仮想キーボードプロセス</summary>
        System.Diagnostics.Process _virtualKeyboardProc;
        #endregion
        #region WindowsAPI

        /// <summary>
        /// Sets the keyboard window's screen position and size in one call, and repaints it because
        /// the last argument is true.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MenuCategoryEditWindow()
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
            // Returning here leaves the field null, which disables the move and close handlers.
            if (!System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + Properties.Settings.Default.VirtualKeyboardName)) return;

            //機能　処理から機能　表示
            _virtualKeyboardProc = System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + Properties.Settings.Default.VirtualKeyboardName);
            // A null return from Process.Start means no new process was started, so the keyboard
            // is not positioned.
            if (_virtualKeyboardProc != null)
            {
                //プロセスIDが存在するまで待機する。
                try { _virtualKeyboardProc.WaitForInputIdle(); } catch (InvalidOperationException) { }

                // An InvalidOperationException from the wait is ignored, so the window handle may
                // still be zero here.
                if (_virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                {
                    // The keyboard's left edge is the dialog's right edge: Left 50 plus
                    // ActualWidth 600.5 gives x 650 after truncation. Width and height come from
                    // settings.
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
                    // Re-docks with the same placement used on load whenever the dialog moves.
                    MoveWindow(_virtualKeyboardProc.MainWindowHandle, (int)(this.Left + this.ActualWidth), (int)this.Top, Properties.Settings.Default.VirtualKeyboardWidth, Properties.Settings.Default.VirtualKeyboardHeight, true);
                }
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            if (_virtualKeyboardProc != null)
            {
                if (!_virtualKeyboardProc.HasExited && _virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                {
                    // Kill is reached only while the keyboard is running and has a main window.
                    _virtualKeyboardProc.Kill();
                }
            }
        }
        #endregion
    }
}
