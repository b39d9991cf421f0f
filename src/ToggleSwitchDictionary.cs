/*
 * Declares two members: TwoState is zero and ThreeState is one.
 */
namespace VisualApplicationFramework
{
    public enum ToggleSwitchDictionary
    {
        TwoState,
        ThreeState,
    }
}
