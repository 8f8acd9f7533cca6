using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace QualaTix.Views
{
    /// <summary>
    /// MenuOptionGroupEditWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MenuOptionGroupEditWindow : Window
    {
        #region Private Field

        /// <summary>
        /// Keyboard process started on load; stays null when the executable is not found, so every
        /// handler below checks it first.
        /// </summary>
        private Process _virtualKeyboardProc;

        #endregion

        #region Native Method

        /// <summary>
        /// 지정한 창의 위치와 크기를 변경합니다.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MoveWindow", SetLastError = true)]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="MenuOptionGroupEditWindow"/>의 인스턴스를 초기화합니다.
        /// </summary>
        public MenuOptionGroupEditWindow()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Event Method
        /// <summary>
        /// 창을 닫습니다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArg</param>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            // Closed then ends the keyboard process, if one was started.
            this.Close();
        }

        /// <summary>
        /// ScrollViewer를 스크롤 합니다
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArg</param>
        private void ScrollViewerChild_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // up. Example: Delta 120 at offset 300 gives 180.
            this.svOptionList.ScrollToVerticalOffset(this.svOptionList.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// Textbox Count 값에 대한 Exception Handling을 처리합니다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArg</param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // One handler serves both count boxes; Name tells them apart.
            string txtName = ((TextBox)sender).Name;

            // An empty box becomes "0". Setting Text raises TextChanged again, so "0" then goes
            // through the checks below.
            if (string.IsNullOrEmpty(((TextBox)sender).Text))
            {
                ((TextBox)sender).Text = "0";
                // The nested TextChanged for "0" has already run its checks, so this call stops
                // here.
                return;
            }

            // Min is left unchecked while the max box is empty, because the comparison with max
            // below needs a number.
            if (txtName == "txtMinCount")
            {
                if (string.IsNullOrEmpty(this.txtMaxCount.Text))
                {
                    return;
                }
            }

            // No count may exceed the number of options. Example: with 3 options, typing 5 becomes
            // "3", which is checked again against max.
            int count;
            if (!int.TryParse(((TextBox)sender).Text, out count))
            {
                // Text that is not a whole number is left as typed, with no correction.
                return;
            }

            // With no options in the list Items.Count is 0, so any positive count becomes "0".
            if (this.lbMenuOption.Items.Count < count)
            {
                ((TextBox)sender).Text = this.lbMenuOption.Items.Count.ToString();
                // Setting Text re-enters this handler, which checks the new value; this call must
                // not go on with the old count.
                return;
            }

            // Keeps min at or below max. For the max box this compares the value with itself and
            // never changes it.
            int maxCount;
            // Example: max 2 and min typed as 3 gives "2". If max does not parse, min is not
            // limited by it.
            if (int.TryParse(this.txtMaxCount.Text, out maxCount) && maxCount < count)
            {
                ((TextBox)sender).Text = this.txtMaxCount.Text;
                return;
            }
        }

        /// <summary>
        /// 메뉴옵션 그룹 추가 창이 시작되었을 때 처리할 로직을 구현합니다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArg</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without the keyboard executable the window opens alone.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + QualaTix.Views.Properties.Settings.Default.VirtualKeyboardName))
                return;

            this._virtualKeyboardProc = Process.Start(AppDomain.CurrentDomain.BaseDirectory + QualaTix.Views.Properties.Settings.Default.VirtualKeyboardName);
            // Start returns null when no new process was started; nothing is then placed or
            // killed.
            if (this._virtualKeyboardProc != null)
            {
                // Waits until the keyboard is ready for input, so its main window can be moved.
                try { this._virtualKeyboardProc.WaitForInputIdle(); } catch (InvalidOperationException) { }

                // A zero handle leaves the keyboard wherever it opened.
                if (this._virtualKeyboardProc.MainWindowHandle == IntPtr.Zero)
                {
                    return;
                }

                // Places the keyboard against the right edge of this window, with the tops
                // aligned. Example: Left 100 and ActualWidth 800 put it at x 900.
                MoveWindow(this._virtualKeyboardProc.MainWindowHandle, (int)(this.Left + this.ActualWidth), (int)this.Top, QualaTix.Views.Properties.Settings.Default.VirtualKeyboardWidth, QualaTix.Views.Properties.Settings.Default.VirtualKeyboardHeight, true);
            }
        }

        /// <summary>
        /// 메뉴옵션 그룹 추가 창의 위치가 변경될 때 처리할 로직을 구현합니다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArg</param>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // The keyboard is moved again on every move of this window so it stays docked.
            if (this._virtualKeyboardProc != null)
            {
                if (this._virtualKeyboardProc.MainWindowHandle == IntPtr.Zero)
                {
                    return;
                }

                // Width and height come from settings on every move, so a keyboard resized by hand
                // is set back.
                MoveWindow(this._virtualKeyboardProc.MainWindowHandle, (int)(this.Left + this.ActualWidth), (int)this.Top, QualaTix.Views.Properties.Settings.Default.VirtualKeyboardWidth, QualaTix.Views.Properties.Settings.Default.VirtualKeyboardHeight, true);
            }
        }

        /// <summary>
        /// 메뉴옵션 그룹 추가 창이 종료 되었을 때 처리할 로직을 구현합니다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArg</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (this._virtualKeyboardProc != null)
            {
                if (this._virtualKeyboardProc.MainWindowHandle == IntPtr.Zero)
                {
                    // With no main window handle the process is not killed here.
                    return;
                }

                // Killing a process that has already exited throws, so the process is checked
                // first.
                if (!this._virtualKeyboardProc.HasExited)
                {
                    this._virtualKeyboardProc.Kill();
                }
            }
        }

        /// <summary>
        /// 스크롤바 업 이벤트
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ScrollUp_Click(object sender, RoutedEventArgs e)
        {
            // Each click moves by a fixed 50. The ScrollViewer clamps the offset to its scrollable
            // range.
            this.svOptionList.ScrollToVerticalOffset(this.svOptionList.VerticalOffset - 50);
        }

        /// <summary>
        /// 스크롤바 다운 이벤트
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ScrollDown_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors ScrollUp_Click; the ScrollViewer stops the offset at its scrollable height.
            this.svOptionList.ScrollToVerticalOffset(this.svOptionList.VerticalOffset + 50);
        }

        #endregion
    }
}
