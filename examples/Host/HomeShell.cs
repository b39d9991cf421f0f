using Common.GlobalProperties;
using VisualApplicationFramework;
using LocalResources = VisualApplicationFramework.LocalResources;

namespace Host
{
    /// <summary>
    /// The main shell: one group whose button opens a pop-up.
    /// </summary>
    public class HomeShell : HomeAncestral
    {
        public HomeShell(string namePage) : base(namePage)
        {
            // Each click builds a new pop-up with this shell passed as its owner.
            HomeMain(this, "Home", LocalResources.Resources.Nerp_Img, LocalResources.Resources.Nerp_Img);
            WinServer = GlobalProperty.Instance().CurrServer;
            WinUser = GlobalProperty.Instance().User;

            var group = AddGroup("Example", LocalResources.Resources.Info_Img);
            CiD.AddButtonHomePanel(group, "PopUp", LocalResources.Resources.Info_Img).Click += (sender, e) => new PopUp(TypePopUp.Info, "Opened from the home shell.", this).ShowEx();
        }

        /// <summary>
        /// The shell keeps no fields of its own, so there is nothing here to release.
        /// </summary>
        protected override void OnDispose()
        {
        }

        protected override void OnFinalize()
        {
        }
    }
}
