namespace VisualApplicationFramework
{
    /// <summary>
    /// Names the IP text box style key used for resource lookup.
    /// </summary>
    public enum IpTextBoxDictionary
    {
        IpTextBoxBase,
    }
}
