namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are rich text box style keys matched by name; the code names none yet.
    /// </summary>
    public enum RichTextBoxDictionary
    {
    }
}
