using System.Windows;
using System.Windows.Controls;
using QualaTix.ViewModels;




namespace QualaTix.Views
{
    /// <summary>
    /// MessageMain.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MessageMain : UserControl
    {
        /// <summary>
        /// Chat room list with rider and company filter toggles, defined in markup only.
        /// </summary>
        public MessageMain()
        {
            InitializeComponent();
        }

        //메시지 목록을 맨 위까지 올렸을때 이전 메시지를 불러옴. 목록이 채워질 때는 높이만 변하므로 제외.
        private void lbMessageList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only an exact offset of 0 counts, and every separate upward scroll that ends there
            // executes the command again.
            if (e.VerticalChange < 0 && e.VerticalOffset == 0 && e.ExtentHeightChange == 0)
            {
                (DataContext as MessageMainVM)?.MessageScrollSetZeroCommand.Execute(null);
            }
        }
    }
}
