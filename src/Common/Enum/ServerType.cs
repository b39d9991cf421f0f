namespace Common.Enum
{
    /// <summary>
    /// Role of the server signed in to. Only a Master assigns records to its slave servers.
    /// </summary>
    public enum ServerType
    {
        Master,
    }
}
