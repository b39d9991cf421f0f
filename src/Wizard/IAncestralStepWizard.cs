/*
 * Declares previous and next AncestralStepWizard navigation and a boolean validation check.
 */
namespace VisualApplicationFramework.Wizard
{
	public interface IAncestralStepWizard
	{
		AncestralStepWizard GetPreviousStepPage();
		AncestralStepWizard GetNextStepPage();
		bool Validate();
	}
}
