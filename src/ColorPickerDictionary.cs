namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the color picker style key used for resource lookup.
    /// </summary>
    public enum ColorPickerDictionary
    {
        ColorPickerBase,
    }
}
