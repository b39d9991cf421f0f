namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the integer up-down style key used for resource lookup.
    /// </summary>
    public enum IntegerUpDownDictionary
    {
        IntegerUpDownBase,
    }
}
