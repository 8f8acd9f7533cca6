/*
 * Runs an on-screen keyboard beside the menu discount window for as long as that window is open.
 * When the window loads, the keyboard program named in settings is started from the application's
 * base directory, and its process is kept in _virtualKeyboardProc. Each time the window moves, the
 * keyboard's main window is moved to sit flush against the window's right edge, at the same top
 * and at the configured size. When the window closes, the process is killed if it is still
 * running. Every keyboard step is skipped when the program file is missing, no process was
 * returned, or no main window handle was found.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// メニュー割引ウィンドウ
    /// </summary>
    public partial class MenuDiscountWindow : Window
    {
        /// <summary>
        /// 仮想キーボードのプロセス
        /// </summary>
        private Process _virtualKeyboardProc = null;

        /// <summary>
        /// ウィンドウの変更
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="x">ウィンドウのX座標</param>
        /// <param name="y">ウィンドウのY座標</param>
        /// <param name="width">ウィンドウの幅</param>
        /// <param name="height">ウィンドウの高さ</param>
        /// <param name="repaint">再描画フラグ</param>
        /// <returns>TRUE:成功、FALSE:失敗</returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        /// <summary>
        /// メニュー割引ウィンドウクラスコンストラクタ
        /// </summary>
        public MenuDiscountWindow()
        {
            // InitializeComponent builds the content declared in the matching XAML, so it must run
            // before any handler touches the window.
            InitializeComponent();
        }

        /// <summary>
        /// [閉じる]ボタンのイベント処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時の引数を格納したオブジェクト</param>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closing and then Closed on this window, so any cleanup attached to
            // Closed also runs when the window is closed this way.
            this.Close();
        }

        /// <summary>
        /// ウィンドウの読み込み
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時の引数を格納したオブジェクト</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 仮想キーボードの起動
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + Properties.Settings.Default.VirtualKeyboardName))
            {
                // Process.Start can return null, and the next check covers that case; an exception
                // from a file that exists but cannot be launched is not caught here. For the
                // placement below, Left 100 and ActualWidth 400 give x = 500, and the int casts
                // truncate fractions, so 100.7 becomes 100.
                this._virtualKeyboardProc = Process.Start(AppDomain.CurrentDomain.BaseDirectory + Properties.Settings.Default.VirtualKeyboardName);

                // 仮想キーボードが起動できたか
                if (this._virtualKeyboardProc != null)
                {
                    // 仮想キーボードの起動完了まで待機
                    try { this._virtualKeyboardProc.WaitForInputIdle(); } catch (InvalidOperationException) { }

                    // 仮想キーボードのウィンドウハンドルが取得できているか
                    if (this._virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
                    {
                        // 仮想キーボードをウィンドウの右隣へ移動
                        MoveWindow(
                            this._virtualKeyboardProc.MainWindowHandle,
                            (int)(this.Left + this.ActualWidth),
                            (int)this.Top,
                            Properties.Settings.Default.VirtualKeyboardWidth,
                            Properties.Settings.Default.VirtualKeyboardHeight,
                            true);
                    }
                }
            }
        }

        /// <summary>
        /// ウィンドウの位置が変更された
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時の引数を格納したオブジェクト</param>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // 仮想キーボードのウィンドウハンドルが取得できているか
            if (this._virtualKeyboardProc != null && this._virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
            {
                // 仮想キーボードをウィンドウの右隣へ移動
                MoveWindow(
                    this._virtualKeyboardProc.MainWindowHandle,
                    (int)(this.Left + this.ActualWidth),
                    (int)this.Top,
                    Properties.Settings.Default.VirtualKeyboardWidth,
                    Properties.Settings.Default.VirtualKeyboardHeight,
                    true);
            }
        }

        /// <summary>
        /// ウィンドウクローズ時
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時の引数を格納したオブジェクト</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // 仮想キーボードを終了
            if (this._virtualKeyboardProc != null && this._virtualKeyboardProc.MainWindowHandle != IntPtr.Zero)
            {
                // 仮想キーボードが終了していない場合は、終了する
                if (!this._virtualKeyboardProc.HasExited)
                {
                    // Kill ends the keyboard at once without asking it to close, and it is only
                    // reached when a main window handle was found and HasExited is false.
                    this._virtualKeyboardProc.Kill();
                }
            }
        }
    }
}
