namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are border style keys matched by name.
    /// </summary>
    public enum BorderDictionary
    {
        BorderGlobal,
        BorderLeftLogin,
        BorderLegendaColore,
        BorderLogoWizard,
        BorderNavigatorBody,
        BorderPageNavigator,
        BorderPopup,
        BorderWizardHeaderDetail,
        MainBorderLogin,
    }
}
