namespace StandardHelper.Enum
{
    /// <summary>
    /// How a grid's date filter compares a cell with the From and To dates; an empty bound is
    /// open.
    /// </summary>
    public enum FilterDateTimeType
    {
        Equal,
        Before,
        After,
        Between,
    }
}
