using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// ExitAskWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ExitAskWindow : Window
    {
        /// <summary>
        /// False by default. It stays false unless OK is clicked, so any other close reads as "do
        /// not exit" to the caller.
        /// </summary>
        public bool Result { get; private set; }

        public ExitAskWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The OK button confirms the exit: Result becomes true before the window closes.
        /// </summary>
        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        /// <summary>
        /// Closes from the template button; this handler leaves Result untouched.
        /// </summary>
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
