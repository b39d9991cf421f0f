namespace Common.Enum
{
    /// <summary>
    /// The distribution centre the program runs for; Login shows the matching logo.
    /// </summary>
    public enum CeDiType
    {
        CEDI,
        AVES,
        COOPERS,
        CDS,
        SISA,
    }
}
