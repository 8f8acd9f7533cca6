/*
 * Code-behind for a notice list that keeps the selected item in view and opens a notice's link
 * when its text is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;




namespace QualaTix.Views
{
    /// <summary>
    /// NoticeMain.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NoticeMain : UserControl
    {
        public NoticeMain()
        {
            InitializeComponent();
        }

        private void lbNoticeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ListBox)sender).ScrollIntoView(((ListBox)sender).SelectedItem);
        }

        /// <summary>
        /// The Tag holds the link text.
        /// </summary>
        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var textBlock = sender as TextBlock;

            if (textBlock == null || textBlock.Tag == null || string.IsNullOrEmpty(textBlock.Tag.ToString()))
                return;

            Uri link;
            // Only absolute http or https addresses are opened; anything else is ignored.
            if (!Uri.TryCreate(textBlock.Tag.ToString().Trim(), UriKind.Absolute, out link)
                || (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps))
                return;

            try
            {
                // Hands the address to the system shell, which opens it in the default handler.
                System.Diagnostics.Process.Start(link.AbsoluteUri);
            }
            catch (Exception ex)
            {
                // A failed launch is written to the console instead of being thrown.
                Console.WriteLine("System.Diagnostics.Process.Start(textBlock.Tag.ToString()); link: " + ex.Message);
            }
        }
    }
}
