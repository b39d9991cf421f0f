namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are ribbon style keys matched by name; the code names none yet.
    /// </summary>
    public enum RibbonDictionary
    {
    }
}
