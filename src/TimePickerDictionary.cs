/*
 * Declares one member, TimePickerBase, whose underlying value is zero.
 */
namespace VisualApplicationFramework
{
    public enum TimePickerDictionary
    {
        TimePickerBase
    }
}
