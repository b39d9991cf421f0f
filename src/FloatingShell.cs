/*
 * Builds a standalone window on the home shell layout, with the left menu hidden, the tab strip
 * emptied and a fixed 1000 by 700 size centred on screen. Each instance registers itself with
 * ShellRegistry when built, and on Closed passes its tab control to
 * ShellRegistry.CleanupOrphanedTabs before unregistering.
 */
using Common.Helper;
using System;
using System.Windows;

namespace VisualApplicationFramework
{
    public class FloatingShell : HomeAncestral
    {
        public FloatingShell(string namePage, string title) : base(namePage)
        {
            try
            {
                // HomeMain copies Name onto the first tab it creates, so Name must be set before
                // that call.
                Name = namePage;

                HomeMain(this, title, LocalResources.Resources.Nerp_Img, LocalResources.Resources.Nerp_Img);

                // Niente menu: shell standalone.
                LeftBorderBlock.Visibility = Visibility.Collapsed;

                // Removes the tab HomeMain just created around the original window content, so the
                // strip starts empty.
                TabPage.Items.Clear();

                WindowState = WindowState.Normal;
                Width = 1000;
                Height = 700;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                ShowInTaskbar = true;
                WinServer = Common.GlobalProperties.GlobalProperty.Instance().CurrServer;
                WinUser = Common.GlobalProperties.GlobalProperty.Instance().User;
                ShellRegistry.Register(this);
                Closed += onFloatingShellClosed;
            }
            catch (Exception Ex)
            { Logger.Error(Ex); }
        }

        void onFloatingShellClosed(object sender, EventArgs e)
        {
            ShellRegistry.CleanupOrphanedTabs(TabPage);
            ShellRegistry.Unregister(this);
        }

        protected override void OnDispose() { }
        protected override void OnFinalize() { }
    }
}
