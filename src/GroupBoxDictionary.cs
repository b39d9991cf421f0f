namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are group box style keys matched by name.
    /// </summary>
    public enum GroupBoxDictionary
    {
        GroupBoxCard,
        GroupBoxSummary,
    }
}
