/*
 * Declares three tree view members, valued zero to two in order.
 */
namespace VisualApplicationFramework
{
    public enum TreeViewDictionary
    {
        TreeViewMenuHome,
        TreeViewMenuHomeLogout,
        TreeViewCategory
    }
}
