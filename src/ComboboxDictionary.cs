namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are combo box style keys matched by name.
    /// </summary>
    public enum ComboboxDictionary
    {
        ComboBoxBody,
        ComboBoxItemXPage,
    }
}
