namespace StandardHelper.Enum
{
    /// <summary>
    /// How a grid's text filter compares a cell with the typed text. Equal comes first: the
    /// numeric filter preselects it by number too.
    /// </summary>
    public enum FilterStringType
    {
        Equal,
        NotEqual,
        Contains,
        StartsWith,
        EndsWith,
    }
}
