namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are list view style keys matched by name.
    /// </summary>
    public enum ListViewDictionary
    {
        DoubleListHorizontal,
        ListViewDefault,
    }
}
