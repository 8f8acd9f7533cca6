/*
 * Shows a dialog that, once loaded, launches an on-screen keyboard executable from the application
 * folder and docks its main window beside the dialog's right edge. Window_Loaded starts the
 * process and stores it in myProcess, Window_LocationChanged re-docks it when the dialog moves,
 * and Window_Closed kills it; all three rely on myProcess, which stays null when the executable is
 * absent or exits without a window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using QualaTix.Views.Properties;

namespace QualaTix.Views
{
	/// <summary>
	/// AddCustomMenuWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class AddCustomMenuWindow : Window
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);
        
        Process myProcess;

        public AddCustomMenuWindow()
		{
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
		{
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + Settings.Default.VirtualKeyboardName))
            {
                myProcess = Process.Start(AppDomain.CurrentDomain.BaseDirectory + Settings.Default.VirtualKeyboardName);

                if (myProcess != null)
                {
                    try { myProcess.WaitForInputIdle(); } catch (InvalidOperationException) { }
                    // MainWindowHandle stays zero until the process creates its main window, so
                    // this spins until a window appears or the process exits.
                    while (myProcess.MainWindowHandle == IntPtr.Zero && !myProcess.HasExited) { }
                    // Exiting without a window leaves myProcess null, which turns the move and
                    // close handlers into no-ops.
                    if (myProcess.MainWindowHandle == IntPtr.Zero) { myProcess = null; return; }

                    // With Left 100 and ActualWidth 400, the keyboard lands at x 500, top-aligned
                    // with the dialog.
                    MoveWindow(myProcess.MainWindowHandle, (int)(this.Left + this.ActualWidth), (int)this.Top, Settings.Default.VirtualKeyboardWidth, Settings.Default.VirtualKeyboardHeight, true);
                }
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (myProcess != null)
            {
                while (myProcess.MainWindowHandle == IntPtr.Zero) { }
                MoveWindow(myProcess.MainWindowHandle, (int)(this.Left + this.ActualWidth), (int)this.Top, Settings.Default.VirtualKeyboardWidth, Settings.Default.VirtualKeyboardHeight, true);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (myProcess != null)
            {
                while (myProcess.MainWindowHandle == IntPtr.Zero) { }
                if (!myProcess.HasExited)
                    myProcess.Kill();
            }
        }
    }
}
