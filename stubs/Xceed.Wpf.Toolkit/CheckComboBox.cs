// Stand-in for CheckComboBox of Xceed.Wpf.Toolkit (package Extended.Wpf.Toolkit), which the package
// registry does not serve. Written from the library's callers only.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// List of items, each with a check box; SelectedItems holds the checked items, and adding to it
    /// checks them. It is always open: it has no drop-down.
    /// </summary>
    public class CheckComboBox : ListBox
    {
        /// <summary>
        /// Name of the items' value member, read by SelectedValue.
        /// </summary>
        public string ValueMemberPath
        {
            get { return SelectedValuePath; }
            set { SelectedValuePath = value; }
        }

        public CheckComboBox()
        {
            SelectionMode = SelectionMode.Multiple;

            // Each item is a check box bound to its container's selection, showing the item.
            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            checkBox.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            var itemStyle = new Style(typeof(ListBoxItem));
            itemStyle.Setters.Add(new Setter(TemplateProperty, new ControlTemplate(typeof(ListBoxItem)) { VisualTree = checkBox }));
            ItemContainerStyle = itemStyle;
        }
    }
}
