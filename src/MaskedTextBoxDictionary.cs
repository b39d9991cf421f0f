namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the masked text box style key used for resource lookup.
    /// </summary>
    public enum MaskedTextBoxDictionary
    {
        MaskedTextBoxIp,
    }
}
