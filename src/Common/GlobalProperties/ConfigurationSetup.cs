using System.Drawing;

namespace Common.GlobalProperties
{
    /// <summary>
    /// How the host configures the library's look and behaviour.
    /// </summary>
    public class ConfigurationSetup
    {
        private static readonly ConfigurationSetup _instance = new ConfigurationSetup();

        private ConfigurationSetup()
        {
        }

        public static ConfigurationSetup Instance()
        {
            return _instance;
        }

        /// <summary>
        /// True opens the pages as tabs of the home shell, false as windows of their own.
        /// </summary>
        public bool TabVisualization { get; set; }

        /// <summary>
        /// Culture name of the language in use, one of GlobalProperty.Languages.
        /// </summary>
        public string DefaultLanguage { get; set; }

        /// <summary>
        /// Rows per page the navigators start with; it has to be one of the sizes they offer.
        /// </summary>
        public int DefaultItemXPage { get; set; } = 50;

        /// <summary>
        /// The animated image shown while a list loads.
        /// </summary>
        public Bitmap DefaultLoadBitmap { get; set; }

        /// <summary>
        /// Style keys are looked up as StylePrefix + "_" + name first.
        /// </summary>
        public string StylePrefix { get; set; }
    }
}
