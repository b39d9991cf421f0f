namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the data grid style key used for resource lookup.
    /// </summary>
    public enum DataGridDictionary
    {
        DataGridBase,
    }
}
