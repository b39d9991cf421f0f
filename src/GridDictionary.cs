namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are grid style keys matched by name.
    /// </summary>
    public enum GridDictionary
    {
        DataGridVirtualize,
        GridHeader,
        GridMain,
        GridMonitorVideo,
    }
}
