namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are stack panel style keys matched by name.
    /// </summary>
    public enum StackPanelDictionary
    {
        StackPanelButtonBase,
        StackPanelButtonLogin,
        StackPanelForTabPage,
        StackPanelHomeButton,
        StackPanelHorizontalList,
        StackPanelItemTreeMenu_L1,
        StackPanelItemTreeMenu_LX,
        StackPanelLabelAndTextBox,
        StackPanelPopUpButton,
        StackPanelVerticalList,
        StackPanelVoceLegenda,
    }
}
