using System;
using System.IO;
using System.Windows;

namespace Hashing
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // LoadConfig is the licence check: on refusal it shows its message, shuts the
            // program down and returns null.
            if (LauncherConfigLoader.LoadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "launcher.cfg")) == null)
                return;

            var window = new MainWindow2();
            // MainWindow2 closes itself while it is built when its layout pack can't be loaded,
            // which takes it off the application's windows and ends the program.
            if (Windows.Count > 0)
                window.Show();
        }
    }
}
