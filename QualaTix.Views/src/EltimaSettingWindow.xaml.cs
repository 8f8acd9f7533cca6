/*
 * Code-behind for a settings dialog: it builds the window in the constructor, and its only logic
 * is a click handler that closes the dialog.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// EltimaSettingWindow.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class EltimaSettingWindow : Window
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EltimaSettingWindow()
        {
            this.InitializeComponent();
        }
        #endregion
        #region イベント
        private void Close_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
