namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are dock panel style keys matched by name.
    /// </summary>
    public enum DockPanelDictionary
    {
        DockPanelMain,
        DockPanelPageNavigator,
        DockPanelStretch,
        DockPanelTabHeader,
    }
}
