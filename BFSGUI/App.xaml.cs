using System.Windows;

namespace BFSGUI
{
    /// <summary>
    /// Started by Uranus as BFSGUI.exe &lt;isSearch&gt; &lt;timeout&gt; &lt;numberOfAttempts&gt;.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The first window created becomes App.Current.MainWindow, which the pages call.
            MainWindow window = new MainWindow(bool.Parse(e.Args[0]), int.Parse(e.Args[1]), int.Parse(e.Args[2]));
            window.Show();
        }
    }
}
