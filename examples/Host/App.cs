using System;
using System.Collections.Generic;
using System.Windows;
using Common.Enum;
using Common.GlobalProperties;
using VisualApplicationFramework;
using LocalResources = VisualApplicationFramework.LocalResources;

namespace Host
{
    /// <summary>
    /// Starts the library: its styles, its settings, then Login; a sign-in opens the home shell.
    /// </summary>
    public static class App
    {
        [STAThread]
        public static void Main()
        {
            if (HomeAncestral.AlreadyOpen())
            {
                return;
            }
            var app = new Application();
            app.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/VisualApplicationFramework;component/Themes/Styles.xaml") });

            ConfigurationSetup.Instance().TabVisualization = true;
            // Login selects DefaultLanguage among Languages; CloseWindow(true) stores the selected one.
            GlobalProperty.Instance().Languages = new List<string> { "en-US", "it-IT" };
            ConfigurationSetup.Instance().DefaultLanguage = "en-US";
            ConfigurationSetup.Instance().DefaultLoadBitmap = LocalResources.Resources.Load_Gif;
            ConfigurationSetup.Instance().DefaultItemXPage = 50;

            var login = new Login();
            login.OnLogin += onLogin;
            login.OnClose += (sender, e) => app.Shutdown();
            app.Run(login);
        }

        /// <summary>
        /// Stands in for the host's own sign-in: any user with a password is accepted.
        /// </summary>
        private static void onLogin(object sender, OnLoginEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Username) || string.IsNullOrEmpty(e.Password))
            {
                return;
            }
            GlobalProperty.Instance().User = e.Username;
            GlobalProperty.Instance().Password = e.Password;
            GlobalProperty.Instance().CurrServer = e.Server;
            GlobalProperty.Instance().Token = new Token { ServerType = ServerType.Master };

            // Home is registered before Login closes: the library shuts down when OpenWindows is empty.
            var home = new HomeShell("Home");
            GlobalProperty.Instance().Home = home;
            GlobalProperty.Instance().OpenWindows.Add(home.Name, home);
            ShellRegistry.Register(home);
            // Closing the home ends the program, even with tabbed pages still registered.
            Application.Current.MainWindow = home;
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            home.Show();
            ((Login)sender).CloseWindow(true);
        }
    }
}
