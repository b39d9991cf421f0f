namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are separator style keys matched by name; the code names none yet.
    /// </summary>
    public enum SeparatorDictionary
    {
    }
}
