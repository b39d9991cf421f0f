/*
 * Lists the label style keys in ordinal order of their names; members have no explicit values, so
 * each takes its position from zero, and inserting one shifts the numbers of all after it.
 */
namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are label style keys matched by name.
    /// </summary>
    public enum LabelDictionary
    {
        LabelAddControl,
        LabelAddControlBold,
        LabelAddControlBold_200,
        LabelAddControlNoMin,
        LabelBase,
        LabelButtonHome,
        LabelCurrentOpProgresBar,
        LabelDoubleListItem,
        LabelEnrollFace,
        LabelExpanderTitle,
        LabelForTabPage,
        LabelHeaderList,
        LabelItemTreeMenu_L1,
        LabelItemTreeMenu_LX,
        LabelLogin,
        LabelPanelButtonBase,
        LabelPopUpButton,
        LabelPopUpMessage,
        LabelRepeaterNavigator,
        LabelSearchTitle,
        LabelSliderThreeState,
        LabelSliderTwoState,
        LabelTitleForm,
        LabelTitleLogin,
        LabelTitleWizard,
        /// <summary>
        /// LabelsLoginButton and LabelsLoginWelcome sort after LabelTitleWizard because ordinal
        /// order puts uppercase before lowercase.
        /// </summary>
        LabelsLoginButton,
        LabelsLoginWelcome,
    }
}
