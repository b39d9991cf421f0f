namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the double up-down style key used for resource lookup.
    /// </summary>
    public enum DoubleUpDownDictionary
    {
        DoubleUpDownBase,
    }
}
