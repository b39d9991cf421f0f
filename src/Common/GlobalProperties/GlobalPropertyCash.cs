namespace Common.GlobalProperties
{
    /// <summary>
    /// State of a cash desk program.
    /// </summary>
    public class GlobalPropertyCash
    {
        private static readonly GlobalPropertyCash _instance = new GlobalPropertyCash();

        private GlobalPropertyCash()
        {
        }

        public static GlobalPropertyCash Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Set by the host while the daily closing runs; Login's buttons then do nothing.
        /// </summary>
        public bool DailyClosingProgress { get; set; }

        /// <summary>
        /// True while the cash Login window waits for the user.
        /// </summary>
        public bool IsOnLogin { get; set; }
    }
}
