/*
 * Extends Button with three plain settable properties, Data, Image and Label, and holds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class ButtonCust : Button
    {
        public object Data { get; set; }

        public Image Image { get; set; }

        public Label Label { get; set; }

    }
}
