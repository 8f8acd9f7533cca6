using System.Windows;

namespace QualaTix.KtCallManager
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// When started without arguments the joined string is empty, and MainWindow then runs
        /// without a service channel or sign-in.
        /// </summary>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            // The host passes one "id;:;pw;:;port;:;name;:;planet" string; Windows splits it at
            // spaces (the planet name may hold some), so the pieces are joined back.
            new MainWindow(string.Join(" ", e.Args)).Show();
        }
    }
}
