using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using QualaTix.Views.Properties;

namespace QualaTix.Views
{
    /// <summary>
    /// メニュー個数 設定画面
    /// </summary>
    public partial class MenuCountSettingWindow : Window
    {
        /// <summary>
        /// 仮想キーボード ウィンドウサイズ および 表示位置 変更メソッド
        /// </summary>
        /// <param name="hWnd">ウィンドウハンドル</param>
        /// <param name="x">X座標(絶対値)</param>
        /// <param name="y">Y座標(絶対値)</param>
        /// <param name="width">ウィンドウ幅</param>
        /// <param name="height">ウィンドウ高さ</param>
        /// <param name="repaint">trueの場合、MoveWindow()メソッドは、ウィンドウを再描画します。</param>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool MoveWindow(
            IntPtr hWnd,
            int x,
            int y,
            int width,
            int height,
            bool repaint
        );

        // 仮想キーボード アプリケーションプロセス情報
        private Process _virtualKeyboardProc = null;
        public MenuCountSettingWindow()
        {
            InitializeComponent();
        }
        #region イベントハンドラー

        /// <summary>
        /// 閉じるボタン　クリックハンドラー
        ///  - 画面を閉じます。
        /// </summary>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 画面ロードハンドラー
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The setting is appended directly to the base directory, so it must be a path
            // relative to the application folder.
            if (!(File.Exists(AppDomain.CurrentDomain.BaseDirectory + Settings.Default.VirtualKeyboardName)))
            {
                // With no keyboard file the field stays null, and the move and close handlers skip
                // the keyboard.
                return;
            }
            // 仮想キーボードを起動する
            _virtualKeyboardProc = Process.Start(AppDomain.CurrentDomain.BaseDirectory + Settings.Default.VirtualKeyboardName);
            // Process.Start can return null when no new process is started; without a process
            // there is no keyboard to place or close.
            if (_virtualKeyboardProc == null)
            {
                // The field is left null, which the move and close handlers treat as no keyboard.
                return;
            }
            // WaitForInputIdle returns once the keyboard's message loop is idle, and throws if the
            // keyboard has already exited. If no main window handle exists yet, this handler
            // returns and the keyboard is placed on a later location change.
            try { _virtualKeyboardProc.WaitForInputIdle(); } catch (InvalidOperationException) { }
            // ウィンドウハンドルが取得できない場合は、画面位置変更時に配置する
            if (_virtualKeyboardProc.MainWindowHandle == IntPtr.Zero)
            {
                return;
            }
            // 仮想キーボードの表示位置 及び ウィンドウサイズを変更する
            MoveWindow(
                _virtualKeyboardProc.MainWindowHandle,
                (int)(this.Left + this.ActualWidth),
                (int)this.Top,
                Settings.Default.VirtualKeyboardWidth,
                Settings.Default.VirtualKeyboardHeight,
                true);
        }

        /// <summary>
        /// 画面位置変更ハンドラー
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // This is null when no keyboard was started, including before Loaded has run.
            if (_virtualKeyboardProc == null)
            {
                // Nothing to dock; the window moves alone.
                return;
            }

            // The keyboard sits flush to the right edge at the same top. For example, Left 100 and
            // ActualWidth 400 put it at x 500. These WPF units match screen pixels only at 100%
            // scaling.
            if (_virtualKeyboardProc.MainWindowHandle == IntPtr.Zero)
            {
                // The keyboard has no window yet, so this move is skipped and the next location
                // change tries again.
                return;
            }

            // ウィンドウの位置を変更する
            MoveWindow(
                _virtualKeyboardProc.MainWindowHandle,
                (int)(this.Left + this.ActualWidth),
                (int)this.Top,
                Settings.Default.VirtualKeyboardWidth,
                Settings.Default.VirtualKeyboardHeight,
                true);
        }

        /// <summary>
        /// 画面完了時処理ハンドラー
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // 仮想キーボードが起動されている場合
            if (_virtualKeyboardProc != null)
            {
                // ハンドルが取得できている場合は終了する
                if (_virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                {
                    // Kill throws InvalidOperationException if the process has already exited, so
                    // check first.
                    if (!_virtualKeyboardProc.HasExited)
                    {
                        // The keyboard is killed only when a window handle was obtained.
                        _virtualKeyboardProc.Kill();
                    }
                }
            }
        }
        #endregion
    }
}
