using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VisualApplicationFramework;

namespace Common.GlobalProperties
{
    /// <summary>
    /// The session's state, shared by every window: the host sets who signed in where and the
    /// home shell; the pages keep OpenWindows and TabWindows up to date.
    /// </summary>
    public class GlobalProperty
    {
        private static readonly GlobalProperty _instance = new GlobalProperty();

        private GlobalProperty()
        {
        }

        public static GlobalProperty Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Style keys are looked up as prefix + "_" + name; this prefix is tried when the
        /// configured one finds nothing.
        /// </summary>
        public string DEFAULT_STYLE_PREFIX
        {
            get { return "Default"; }
        }

        public string User { get; set; }

        public string Password { get; set; }

        public string CurrServer { get; set; }

        /// <summary>
        /// Set by Login from the remembered servers and users.
        /// </summary>
        public List<string> ServerList { get; set; }

        public List<string> UserList { get; set; }

        /// <summary>
        /// Culture names Login offers, e.g. "it-IT", "en-US".
        /// </summary>
        public List<string> Languages { get; set; }

        /// <summary>
        /// Null until the host signs the user in.
        /// </summary>
        public Token Token { get; set; }

        /// <summary>
        /// The main shell, a HomeAncestral; the library never sets it.
        /// </summary>
        public PageAncestral Home { get; set; }

        /// <summary>
        /// Open pages by Name. The application shuts down when the last one closes.
        /// </summary>
        public Dictionary<string, Window> OpenWindows { get; } = new Dictionary<string, Window>();

        /// <summary>
        /// In tab visualization, the page shown in each tab.
        /// </summary>
        public Dictionary<TabItem, Window> TabWindows { get; } = new Dictionary<TabItem, Window>();
    }
}
