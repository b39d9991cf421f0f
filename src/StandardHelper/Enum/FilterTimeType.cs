namespace StandardHelper.Enum
{
    /// <summary>
    /// How a grid's time filter compares a cell with the From and To times. The members match
    /// FilterDateTimeType one for one, because the time filter's list is filled from that enum.
    /// </summary>
    public enum FilterTimeType
    {
        Equal,
        Before,
        After,
        Between,
    }
}
