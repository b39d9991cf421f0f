namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are date picker style keys matched by name; the code names none yet.
    /// </summary>
    public enum DatePickerDictionary
    {
    }
}
