/*
 * Code-behind for a settings dialog that builds its window in the constructor and closes itself
 * when its close button is clicked.
 */
using System.Windows;

namespace QualaTix.Views
{
    /// <summary>
    /// HhdSettingWindow.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class HhdSettingWindow : Window
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HhdSettingWindow()
        {
            this.InitializeComponent();
        }
        #endregion
        #region イベント
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
