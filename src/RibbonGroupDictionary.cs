namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are ribbon group style keys matched by name; the code names none yet.
    /// </summary>
    public enum RibbonGroupDictionary
    {
    }
}
