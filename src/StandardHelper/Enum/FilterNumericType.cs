namespace StandardHelper.Enum
{
    /// <summary>
    /// How a grid's numeric filter compares a cell with the typed number.
    /// </summary>
    public enum FilterNumericType
    {
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
    }
}
