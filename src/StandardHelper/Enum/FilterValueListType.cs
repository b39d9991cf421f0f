namespace StandardHelper.Enum
{
    /// <summary>
    /// How a grid's value-list filter uses the checked values: None keeps the rows holding one of
    /// them, Exclude the rows holding none of them.
    /// </summary>
    public enum FilterValueListType
    {
        None,
        Exclude,
    }
}
