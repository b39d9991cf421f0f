namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are image style keys matched by name.
    /// </summary>
    public enum ImageDictionary
    {
        ImageButtonBase,
        ImageButtonHome,
        ImageButtonPopUp,
        ImageForDatagridColumn,
        ImageForTabPage,
        ImageGridFilter,
        ImageItemTreeMenu_L1,
        ImageItemTreeMenu_LX,
        ImageLogo,
        ImageLogoCeDi,
        ImageLogoLogin,
        ImageTextBoxImage,
        ImageWizardLogo,
    }
}
