/*
 * Declares four tree view item members, valued zero to three.
 */
namespace VisualApplicationFramework
{
    public enum TreeViewItemDictionary
    {
        TreeViewItemMenuHome,
        TreeViewItemMenuLogout,
        TreeViewItemAccountingAccounts,
        TreeViewItemCategory,
    }
}
