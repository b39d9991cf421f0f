/*
 * Names the one custom time span up-down style key, by member name.
 */
namespace VisualApplicationFramework
{
    public enum CustomTimeSpanUpDownDictionary
    {
        CustomTimeSpanUpDownBase,
    }
}
