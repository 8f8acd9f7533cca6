/*
 * A small draggable widget window that keeps its screen position in application settings. On load
 * it restores the saved position or, when none is stored, docks near the bottom-right of the work
 * area. Holding the left button for 300 ms drags it, while a shorter press-and-move or a release
 * restores the main window. Closing also restores the main window, disposes the view model and
 * saves the position.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using QualaTix.Views.Properties;

namespace QualaTix.Views
{
    /// <summary>
    /// Interaction logic for WidgetWindow.xaml
    /// </summary>
    public partial class WidgetWindow : Window
    {
        public WidgetWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;

            // A zero in either coordinate counts as no saved position, so a window saved exactly
            // at the top or left edge also goes back to the default corner.
            if ((Settings.Default.WidgetWindowTop == 0) || (Settings.Default.WidgetWindowLeft == 0))
            {
                Rect workingArea = SystemParameters.WorkArea;
                Left = workingArea.Right - 220;
                Top = workingArea.Bottom - this.ActualHeight;
                return;
            }
            else
            {
                Top = Settings.Default.WidgetWindowTop;
                Left = Settings.Default.WidgetWindowLeft;
            }
        }

        private DateTime buttonPressedDatetime;

        /// <summary>
        /// The press time is stored so that Window_MouseMove can tell a quick click from a drag.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            buttonPressedDatetime = DateTime.Now;
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowOwner();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // If the button was pressed at time t, a move at t+200 ms restores the main
                // window, while a move at t+300 ms or later starts DragMove.
                if (System.DateTime.Compare(System.DateTime.Now, buttonPressedDatetime.AddMilliseconds(300)) >= 0)
                {
                    DragMove();
                }
                else
                {
                    ShowOwner();
                }
                
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Console.WriteLine("WidgetWindow_Closing!");
            ShowOwner();
            // The view model listens to Core until it is disposed.
            (DataContext as IDisposable)?.Dispose();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // base.OnClosing raises the Closing event, so Window_Closing runs first and the
            // position is then saved again.
            base.OnClosing(e);
            SaveLocation();
        }

        private void ShowOwner()
        {
            SaveLocation();
            foreach (Window wnd in Application.Current.Windows)
            {
                // Only windows whose type is exactly MainWindow are restored, to maximized or
                // normal according to the saved setting. Any exception thrown while setting the
                // state is ignored.
                if (wnd.GetType() == typeof(MainWindow))
                {
                    try
                    {
                        wnd.WindowState = Settings.Default.IsMainWindowMaximized ? WindowState.Maximized : WindowState.Normal;
                    }
                    catch { }
                }
            }
        }

        private void SaveLocation()
        {
            // ì°½ ìœ„ì¹˜ê°€ ì—†ëŠ” í™”ë©´ì´ë©´ ìš°ì¸¡ í•˜ë‹¨ìœ¼ë¡œ ì´ë™ì‹œí‚¤ê³  ì €ìž¥
            if (ViewHelper.CheckOnScreen(this) == false)
            {
                Rect workingArea = SystemParameters.WorkArea;
                Left = workingArea.Right - 220;
                Top = workingArea.Bottom - this.ActualHeight;
            }

            Settings.Default.WidgetWindowTop = Top;
            Settings.Default.WidgetWindowLeft = Left;
            Settings.Default.Save();
        }
    }
}
