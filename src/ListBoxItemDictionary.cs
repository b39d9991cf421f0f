namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are list box item style keys matched by name; the code names none yet.
    /// </summary>
    public enum ListBoxItemDictionary
    {
    }
}
