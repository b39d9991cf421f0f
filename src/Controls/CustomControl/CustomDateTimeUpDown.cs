/*
 * Gives a DatePicker subclass that adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public  class CustomDateTimeUpDown : DatePicker
    {
    }
}
