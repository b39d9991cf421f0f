/*
 * Names sixteen window variants with implicit values zero to fifteen, so inserting a member
 * anywhere but the end renumbers the members after it.
 */
namespace VisualApplicationFramework
{
    public enum WindowsDictionary
    {
        WindowsBase,
        WindowsPopUpBase,
        WindowsLogin,
        WindowsHome,
        WindowsMonitorVideo,
        WindowsWizard,
        WindowsProgressBar,
        WindowsWizard2,
        WindowsWizardItemControl,
        WindowsHeaderDetail,
        WindowsDiscovery,
        WindowsDialogDocument,
        WindowsWizardItem,
        WindowsGenerateLicense,
        WindowsLoginCedi,
        WindowsAvvisi,
    }
}
