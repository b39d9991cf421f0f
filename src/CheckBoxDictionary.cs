namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are check box style keys matched by name.
    /// </summary>
    public enum CheckBoxDictionary
    {
        CheckBoxBody,
        CheckBoxDataGridColumn,
        CheckBoxNoMin,
        CheckBoxSelectAll,
    }
}
