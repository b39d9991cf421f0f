namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are button style keys matched by name.
    /// </summary>
    public enum ButtonDictionary
    {
        ButtonDataGridColumn,
        ButtonGrid,
        ButtonGridFilter,
        ButtonHome,
        ButtonLogin,
        ButtonPageNavigator,
        ButtonPopUp,
        ButtonPopUpDoubleList,
        ButtonTabClose,
        ButtonTextBox,
        ButtonTopBlock,
        ButtonWizard,
    }
}
