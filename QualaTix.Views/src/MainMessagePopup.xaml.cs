/*
 * Code-behind for the message popup, where a shortcut button appends its bound text to the message
 * being written.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// MainMessagePopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainMessagePopup : UserControl
    {
        public MainMessagePopup()
        {
            InitializeComponent();
        }

        //자주쓰는메세지로 입력
        private void btnShortcutMessage_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;

            // Text "Hi " plus bound data "OK" becomes "Hi OK ", with the trailing space ready for
            // the next word.
            txtSendMessageContent.Text = txtSendMessageContent.Text + btn.DataContext.ToString() + " ";
        }
    }
}
