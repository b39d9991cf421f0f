namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the progress bar style key used for resource lookup.
    /// </summary>
    public enum ProgressBarDictionary
    {
        ProgressBarGeneric,
    }
}
