namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are ribbon button style keys matched by name; the code names none yet.
    /// </summary>
    public enum RibbonButtonDictionary
    {
    }
}
