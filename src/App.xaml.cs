using System.Windows;

namespace CyteTor
{
    /// <summary>
    /// App.xaml etkileşim mantığı
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Runs before the login window opens, so a first start finds its tables and first account.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Ayarlar.VeritabaniOlustur();
        }
    }
}
