using System.Windows;

namespace QualaTix.UpdateManager
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(string arguments = null)
        {
            InitializeComponent();
            DataContext = new MainWindowVM(arguments);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
