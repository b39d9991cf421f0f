/*
 * A TreeViewItem whose Header is a stack panel built through CiD, holding a CheckBox and a second
 * stack panel exposed as Content; Source keeps an arbitrary object attached to the item.
 */
using System.Windows.Controls;

namespace VisualApplicationFramework.Controls
{
    public class TreeViewCheckBox : TreeViewItem
    {
        public CheckBox CheckBox { get; set; }
        public StackPanel Content { get; set; }
        public object Source { get; set; }

        public TreeViewCheckBox(string labels, object source, LabelDictionary labelDictionary, bool defaultValue)
        {
            var panel = CiD.AddStackPanel(null, StackPanelDictionary.StackPanelHorizontalList, false);
            Header = panel;
            CheckBox = CiD.AddCheckBox(panel, labels, labelDictionary, CheckBoxDictionary.CheckBoxNoMin, true, defaultValue, true);
            // Unlike the header panel itself, Content is created with panel as its parent.
            Content = CiD.AddStackPanel(panel, StackPanelDictionary.StackPanelHorizontalList, false);
            Source = source;
        }
    }
}
