namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the expander style key used for resource lookup.
    /// </summary>
    public enum ExpanderDictionary
    {
        ExpanderBody,
    }
}
