namespace VisualApplicationFramework
{
    /// <summary>
    /// Selects the kind of column that CiD.AddColumns builds.
    /// </summary>
    public enum ColumType
    {
        TextColum,
        ComboBoxColumn,
        CheckBoxColum,
    }
}
