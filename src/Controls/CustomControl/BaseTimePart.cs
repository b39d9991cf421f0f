/*
 * Enumerates time units from Day down to Millisecond, valued zero to four.
 */
namespace VisualApplicationFramework.Controls.CustomControl
{
    public enum BaseTimePart
    {
        Day,
        Hour,
        Minute,
        Second,
        Millisecond,
    }
}
