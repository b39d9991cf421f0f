namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are scroll viewer style keys matched by name.
    /// </summary>
    public enum ScrollViewDictionary
    {
        ScrollViewBase,
        ScrollViewPopUpMessage,
    }
}
