namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are tab item style keys matched by name.
    /// </summary>
    public enum TabItemDictionary
    {
        TabItemDetail,
        TabItemPage,
        TabItemWizard,
    }
}
