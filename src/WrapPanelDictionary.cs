/*
 * Names fifteen wrap panel variants with implicit values zero to fourteen, so inserting a member
 * before WrapPanelSummary renumbers every member after it.
 */
namespace VisualApplicationFramework
{
    public enum WrapPanelDictionary
    {
        WrapPanelLogo,
        WrapPanelWinBar,
        WrapPanelLogoHome,
        WrapPanelContentGroupBox,
        WrapPanelPopUpButton,
        WrapPanelPopUpControl,
        WrapPanelHorizontalOrientation,
        WrapPanelVerticalOrientation,
        WrapPanelFilter,
        WrapPanelItemNavigation,
        WrapPanelFaceEnrollHorizontal,
        WrapPanelFaceEnrollVertical,
        WrapPanelTopButton,
        WrapPanelHeader,
        WrapPanelSummary
    }
}
