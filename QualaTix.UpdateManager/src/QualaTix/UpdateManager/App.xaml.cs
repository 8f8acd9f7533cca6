using System.Windows;

namespace QualaTix.UpdateManager
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            MainWindow mw;
            if (e.Args.Length == 1)
            {
                mw = new MainWindow(e.Args[0]);
                mw.Show();
            }
            else
            {
                mw = new MainWindow();
                mw.Show();
            }
        }
    }
}
