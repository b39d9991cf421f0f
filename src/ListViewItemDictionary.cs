namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the list view item style key used for resource lookup.
    /// </summary>
    public enum ListViewItemDictionary
    {
        ListViewItemDefault,
    }
}
