namespace StandardHelper.Enum
{
    /// <summary>
    /// How a grid's time filter compares a cell with the From and To times.
    /// </summary>
    public enum FilterTimeType
    {
        Equal,
        Before,
        After,
        Between,
    }
}
