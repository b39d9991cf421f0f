/*
 * Defines a callback that takes a checked flag and the model it concerns.
 */
namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    public delegate void SelectorHandler(bool isChecked, object model);
}
