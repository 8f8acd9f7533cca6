namespace QualaTix.Views
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for VirtualPortSettingWindow.xaml
    /// </summary>
    public partial class VirtualPortSettingWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualPortSettingWindow"/> class.
        /// </summary>
        public VirtualPortSettingWindow()
        {
            // Loads the controls declared in the XAML. The only other code in this window closes
            // it.
            this.InitializeComponent();
        }

        /// <summary>
        /// 창 닫기
        /// </summary>
        /// <param name="sender"> Sender Object</param>
        /// <param name="e"> Event Argument </param>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
   }
}
