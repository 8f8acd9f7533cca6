using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using QualaTix.Common;
using QualaTix.Views.Properties;
using System.Diagnostics;

namespace QualaTix.Views
{
	public partial class MainWindow
	{
		#region 상수

		/// <summary>
		/// A separate process sends this Win32 message with a COPYDATASTRUCT pointer in lParam, and
		/// WndProc reads it.
		/// </summary>
		const int WM_COPYDATA = 0x004A;
		#endregion

		#region 필드

		/// <summary>
		/// Holds the state from before the latest StateChanged, so that handler can tell a change
		/// into Minimized from staying minimized.
		/// </summary>
		private WindowState _beforeWindowState;
		/// <summary>
		/// Source the WndProc hook is attached to; set once in Window_Loaded.
		/// </summary>
		private HwndSource _hwndSource;

		#endregion

		// 외부에서 데이터를 받아왔을 경우 발생하는 이벤트
        public event EventHandler WmCopyDataRecieve;

        #region Constructor

        public MainWindow()
		{
			InitializeComponent();
		}

		#endregion

		#region 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Left = Settings.Default.MainWindowLeft;
            Top = Settings.Default.MainWindowTop;
            // A saved place that is on no screen now is centred on the primary one, e.g. 1920
            // wide minus 1280 over 2 gives Left 320.
            if (!ViewHelper.CheckOnScreen(this))
            {
                Left = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Width) / 2;
                Top = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - Height) / 2;
            }
            // Applied after Left and Top are set, so a maximized window restores to the saved or
            // centred place.
            WindowState = Settings.Default.IsMainWindowMaximized ? WindowState.Maximized : WindowState.Normal;

            // The window handle exists by Loaded, so the hook can be attached here. WndProc only
            // runs after this point.
            _hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            _hwndSource.AddHook(WndProc);

            Show();
            // Recorded after the saved state is applied, so the first StateChanged compares
            // against the restored state.
            _beforeWindowState = WindowState;
        }

        // 키보드 버튼 내용
        private void btnVirtualKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Each click starts another keyboard process with the argument QwertyKeyboard. This
            // one is neither docked nor killed by the main window.
            Process.Start(AppDomain.CurrentDomain.BaseDirectory + Settings.Default.VirtualKeyboardName, "QwertyKeyboard");
        }

        private void Minimize_Button_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        // 창을 최대 크기로 만들기
        private void Maximize_Button_Click(object sender, RoutedEventArgs e)
        {
            // 전체 화면 너비 합계
            int screenWidth = 0;
            // Widths of all monitors are summed, e.g. two 1920 monitors give 3840, and the total
            // is the upper bound for a storable width.
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                screenWidth += screen.Bounds.Width;
            }

            // 현재 위치, 크기 정보 저장
            if (Height > 0 && Height < System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
                Settings.Default.MainWindowHeight = Height;
            // screenWidth is the sum of all monitor widths, so a width equal to a maximized span
            // is not stored. Top or Left at 0 or below, such as a monitor left of the primary, is
            // never stored.
            if (Width > 0 && Width < screenWidth)
                Settings.Default.MainWindowWidth = Width;
            if (Top > 0)
                Settings.Default.MainWindowTop = Top;
            if (Left > 0)
                Settings.Default.MainWindowLeft = Left;
            // 최대 사이즈로 변경
            WindowState = WindowState.Maximized;
            // 최대화 상태 저장
            Settings.Default.IsMainWindowMaximized = true;
            // The saved place and the maximized flag are written now, not only when the window
            // closes.
            Settings.Default.Save();
        }

        private void Restore_Button_Click(object sender, RoutedEventArgs e)
        {
            // 이전 창 구성으로 돌아가기
            WindowState = WindowState.Normal;

            // 기본값으로 저장되어있다면 설정값 설정하기
            Settings.Default.MainWindowTop = Settings.Default.MainWindowTop == 0 ? Top : Settings.Default.MainWindowTop;
            // As with Top, a stored 0 counts as unset and takes the current value.
            Settings.Default.MainWindowLeft = Settings.Default.MainWindowLeft == 0 ? Left : Settings.Default.MainWindowLeft;
            // A stored 0 means never saved, the same rule Window_SourceInitialized uses.
            Settings.Default.MainWindowHeight = Settings.Default.MainWindowHeight == 0 ? Height : Settings.Default.MainWindowHeight;
            Settings.Default.MainWindowWidth = Settings.Default.MainWindowWidth == 0 ? Width : Settings.Default.MainWindowWidth;
            // 최대화 값 저장
            Settings.Default.IsMainWindowMaximized = false;
            Settings.Default.Save();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal, so Result is read only after it closes. CenterOwner needs
            // Owner, which the initializer sets first.
            ExitAskWindow exitAskWindow = new ExitAskWindow { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner};
            exitAskWindow.ShowDialog();

            // The window closes only if the dialog reports yes.
            if (exitAskWindow.Result)
            {
                Close();
            }
        }

        private void ToastPopup_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The fade runs only when the popup becomes enabled; disabling it starts no animation.
            if (bdToastPopup.IsEnabled)
            {
                // Opacity goes from 1 to 0 over 1.5 s. AccelerationRatio 0.5 speeds it up over the
                // first 0.75 s, and the rest runs at a steady rate.
                DoubleAnimation animation = new DoubleAnimation();

                //animation시작
                animation.From = 1;
                //animation종료
                animation.To = 0;
                //animation유지시간 중간에 처리를 다르게하려면 다른 키프레임을 사용한다.
                animation.Duration = new Duration(new TimeSpan(0, 0, 0, 1, 500));
                //가속도 설정(0일경우 감속 등속 등으로 변경됨)
                animation.AccelerationRatio = 0.5;
                //변화하는 프로퍼티 설정(투명도를 변경하므로 Opacity속성을 설정한다.)
                Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
                //animation의 목표 컨트롤
                Storyboard.SetTargetName(animation, bdToastPopup.Name);
                //storyboard를 만든후 animation을 넣고 시작한다.
                new Storyboard { Children = { animation } }.Begin(bdToastPopup);
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // SourceInitialized runs before Loaded, so the saved size is in place before the
            // position is computed. A stored 0 means never saved, and the XAML 1280x800 is kept.
            Height = Settings.Default.MainWindowHeight != 0 ? Settings.Default.MainWindowHeight : Height;
            Width = Settings.Default.MainWindowWidth != 0 ? Settings.Default.MainWindowWidth : Width;
        }

        // 창 상태 관련 함수
        private void Window_StateChanged(object sender, EventArgs e)
        {
            Logger.Debug("Window_StateChanged : " + WindowState);

            // The widget opens only on the change into Minimized, and only when IsUseWidget is
            // set. Any other state change, including leaving Minimized, closes every open
            // WidgetWindow.
            if (_beforeWindowState != WindowState.Minimized && WindowState == WindowState.Minimized && Settings.Default.IsUseWidget)
            {
                // The string is the parameter passed to ShowWindowCommand on the hidden button.
                btnCommandDummy.Command.Execute("ShowWidgetWindow");
            }
            else
            {
                foreach (Window window in Application.Current.Windows)
                {
                    // The type must match exactly, so a class derived from WidgetWindow is not
                    // closed here.
                    if (window.GetType() == typeof(WidgetWindow))
                    {
                        // A failure to close one widget does not stop the loop.
                        try
                        {
                            window.Close();
                        }
                        catch { }
                    }
                }
            }

            _beforeWindowState = WindowState;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == WM_COPYDATA)
			{
				// lpData is read as a null-terminated ANSI string, so the sender must include the
				// terminator; cbData and dwData are never checked.
				COPYDATASTRUCT cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));

				// Hooks run on this window's message loop, so the text box is updated on the UI
				// thread.
				txtWmCopyDataText.Text = cds.lpData;
				// Marks the message as handled so no other hook processes it.
				handled = true;

                // The event is copied to a local so a handler removed between the check and the
                // call cannot make it null. Subscribers get empty EventArgs, and the received text
                // is read from txtWmCopyDataText.
                EventHandler evt = WmCopyDataRecieve;
                if (evt != null)
                    evt(this, new EventArgs());
            }
			return IntPtr.Zero;
		}

        private void Window_Closed(object sender, EventArgs e)
        {
            foreach (Window window in Application.Current.Windows)
            {
                // Login windows stay open when the main window closes. Every other window is
                // closed.
                if (window.GetType() != typeof(MainWindow) && window.GetType() != typeof(LoginWindow) && window.GetType() != typeof(FirstLoginWindow))
                {
                    window.Close();
                }
            }

            // 창 상태값 저장
            if (WindowState == WindowState.Normal)
            {
                // 전체 화면 너비 합계
                int screenWidth = 0;
                foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
                {
                    screenWidth += screen.Bounds.Width;
                }

                if (Top > 0)
                    Settings.Default.MainWindowTop = Top;
                if (Left > 0)
                    Settings.Default.MainWindowLeft = Left;
                if (Height > 0 && Height < System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
                    Settings.Default.MainWindowHeight = Height;
                // Same limits as in Maximize_Button_Click, applied only in Normal state so
                // maximized bounds are not saved.
                if (Width > 0 && Width < screenWidth)
                    Settings.Default.MainWindowWidth = Width;
            }
            Settings.Default.Save();
        }

        private void ContentBorder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // tbtnOpenPopup lives in the window template, so it is looked up there and may be
            // null.
            ToggleButton tbtnOpenPopup = (Template?.FindName("tbtnOpenPopup", this) as ToggleButton);

            // IsChecked is bool?, so null, or a button not found, counts as not checked.
            if (tbtnOpenPopup?.IsChecked ?? false)
            {
                MainWindowHeaderDelivery.Focus();
            }
        }

        private void SettingPopupButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindowHeaderDelivery.Focus();
        }

        #endregion

        #region 구조체

        /// <summary>
        /// Field order must match the Win32 COPYDATASTRUCT, because Marshal.PtrToStructure maps
        /// fields by position.
        /// </summary>
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// LPStr reads lpData as an ANSI character pointer, so the sender must send ANSI bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;

            public COPYDATASTRUCT(string lpData)
            {
                this = new COPYDATASTRUCT();
                this.dwData = IntPtr.Zero;
                this.cbData = 0;
                this.lpData = lpData;
            }
        }

		#endregion
	}
}
