namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are ribbon tab style keys matched by name; the code names none yet.
    /// </summary>
    public enum RibbonTabDictionary
    {
    }
}
