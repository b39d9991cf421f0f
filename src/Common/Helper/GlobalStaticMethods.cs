using System.Windows.Input;

namespace Common.Helper
{
    public static class GlobalStaticMethods
    {
        /// <summary>
        /// Shows the wait cursor over the whole application until MouseStateArrow. Call it on the
        /// UI thread.
        /// </summary>
        public static void MouseStateWait()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        /// <summary>
        /// Gives each control its own cursor back.
        /// </summary>
        public static void MouseStateArrow()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
