namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are tab control style keys matched by name.
    /// </summary>
    public enum TabControlDictionary
    {
        TabDetail,
        TabHeader,
        TabPage,
    }
}
