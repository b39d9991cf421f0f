namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the list box style key used for resource lookup.
    /// </summary>
    public enum ListBoxDictionary
    {
        ListBox,
    }
}
