namespace Common.Enum
{
    /// <summary>
    /// Kind of record assigned to slave servers. The library only passes it on to the host's
    /// AssignServerSlave delegate, so the values are the host's own entity codes.
    /// </summary>
    public enum EntityType
    {
    }
}
