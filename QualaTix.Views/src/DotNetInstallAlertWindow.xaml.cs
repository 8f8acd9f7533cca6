/*
 * Downloads a .NET Framework web installer when the hyperlink is clicked and runs it once the
 * download finishes. If the download fails, it opens a guide page instead, and the window closes
 * after either outcome.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Windows;
using System.Windows.Navigation;

namespace QualaTix.Views
{

    public partial class DotNetInstallAlertWindow : Window
    {

        /// <summary>
        /// The download target and the file launched afterwards are the same path, so both handlers
        /// must agree on it.
        /// </summary>
        string updateFilePath = AppDomain.CurrentDomain.BaseDirectory + "ndp48-web.exe";

        public DotNetInstallAlertWindow()
        {
            InitializeComponent();
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Only failures while starting the download land here; errors during the transfer
            // arrive later through the completion event.
            try
            {
                WebClient client = new WebClient();
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Client_DownloadFileCompleted);
                client.DownloadFileAsync(new Uri("https://cdn.vendor.example/dotnet/ndp48-web.exe"), updateFilePath);
            }
            catch (Exception)
            {
                Process.Start("http://www.vendor.example/guide");
            }
        }

        private void Client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled)
            {
                Process.Start("http://www.vendor.example/guide");
                Close();
                return;
            }
            Process.Start(updateFilePath);
            Close();
        }

    }
}
