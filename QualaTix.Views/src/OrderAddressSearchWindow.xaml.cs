using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// OrderAddressSearchWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderAddressSearchWindow : Window
    {
        #region - Constructors -

        public OrderAddressSearchWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region - Event -

        /// <summary>
        /// TextBox GotFocus클릭이벤트
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //*[1]마우스 치기전까지는 키보드로 검색하게끔 커서의 인덱스를 맨끝으로 이동.
            TextBox t = ((TextBox)sender);
            // Moves the caret to the end so typed keys extend the existing search text, e.g.
            // "abcde" puts it at 5; empty text gives 0.
            t.CaretIndex = (t.Text.Length);
        }

        /// <summary>
        /// 닫기 버튼
        /// </summary>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
